using System;
using Microsoft.EntityFrameworkCore;

namespace CodeStash.Common.DataAccess.UnitOfWork
{
    /// <summary>
    /// The work of the repositories enrolled in it, written together by Commit.
    /// </summary>
    public interface IUnitOfWork : IDisposable
    {
        DbSet<T> Set<T>() where T : class;
        void Commit();
    }
}
