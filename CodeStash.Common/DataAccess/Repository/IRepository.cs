using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CodeStash.Common.DataAccess.UnitOfWork;

namespace CodeStash.Common.DataAccess.Repository
{
    public interface IRepository<T> where T : class
    {
        void EnrolInUnitOfWork(IUnitOfWork unitOfWork);
        void Add(T entity);
        void Remove(T entity);

        /// <summary>
        /// Runs the predicate in memory and returns what it matched.
        /// </summary>
        IEnumerable<T> FindBy(Func<T, bool> predicate);

        /// <summary>
        /// Leaves the expression to the database, so it takes only what the query can translate.
        /// </summary>
        IQueryable<T> FindByExp(Expression<Func<T, bool>> predicate);

        IEnumerable<T> FindAll();
        IEnumerable<T> FindAll(string[] includes);
    }
}
