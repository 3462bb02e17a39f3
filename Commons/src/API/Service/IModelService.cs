/*
 * CRUD over IModel types without a Session parameter: sync and async lookup by int key, save,
 * delete, and New to create an instance.
 */
using Commons.API.Model;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Commons.API.Service
{
    public interface IModelService<T> where T : IModel
    {
        T Get(int key);
        List<T> GetAll();

        Task<T> GetAsync(int key, CancellationToken cancellationToken);
        Task<List<T>> GetAllAsync(CancellationToken cancellationToken);

        void Save(T t);
        void Delete(T t);
        T New();
    }
}
