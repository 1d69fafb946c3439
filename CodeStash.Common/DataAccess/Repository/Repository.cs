using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CodeStash.Common.DataAccess.UnitOfWork;
using Microsoft.EntityFrameworkCore;

namespace CodeStash.Common.DataAccess.Repository
{
    public class Repository<T> : IRepository<T> where T : class
    {
        private DbSet<T> set;

        public void EnrolInUnitOfWork(IUnitOfWork unitOfWork)
        {
            set = unitOfWork.Set<T>();
        }

        public void Add(T entity)
        {
            set.Add(entity);
        }

        public void Remove(T entity)
        {
            set.Remove(entity);
        }

        public IEnumerable<T> FindBy(Func<T, bool> predicate)
        {
            // Read to the end at once: PostgreSQL runs one command at a time on a connection, and
            // callers start other queries while they go through the results.
            return set.AsEnumerable().Where(predicate).ToList();
        }

        public IQueryable<T> FindByExp(Expression<Func<T, bool>> predicate)
        {
            return set.Where(predicate);
        }

        public IEnumerable<T> FindAll()
        {
            return set.ToList();
        }

        public IEnumerable<T> FindAll(string[] includes)
        {
            IQueryable<T> query = set;
            foreach (var include in includes)
            {
                query = query.Include(include);
            }
            return query.ToList();
        }
    }
}
