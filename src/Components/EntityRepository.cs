/*
 * Generic data access for one entity type over the DNN DataContext. Each method opens its own
 * context, uses it for a single repository or stored-procedure call, and disposes it before
 * returning. The constructor reads the default data provider's databaseOwner and objectQualifier
 * once and normalizes their separators. BuildAdoProcedureName can then turn a bare procedure name
 * into the owner- and qualifier-prefixed name.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using DotNetNuke.Data;
using DotNetNuke.Framework.Providers;

namespace Fusion.PhotoAlbum.Components
{
    // ReSharper disable once InconsistentNaming
    public class EntityRepository<T> : IEntityRepository<T> where T : class
    {

        /// <summary>
        /// Set once in the constructor from the provider's upgrade connection string and exposed
        /// only through ConnectionString.
        /// </summary>
        private readonly string connectionString;
        private readonly string objectQualifier;
        private readonly string databaseOwner;
        
        public string ConnectionString  { get{ return connectionString; } }

        public EntityRepository()
        {
            connectionString = DataProvider.Instance().UpgradeConnectionString;
            var defaultProvider = ProviderConfiguration.GetProviderConfiguration("data");
            var provider = (Provider)defaultProvider.Providers[defaultProvider.DefaultProvider];
            objectQualifier = provider.Attributes["objectQualifier"];
            // Appends the separator only when it is missing: "dnn" becomes "dnn_", "dnn_" stays as
            // it is, and an empty or whitespace value is left unchanged.
            if (!string.IsNullOrWhiteSpace(objectQualifier) && !objectQualifier.EndsWith("_"))
            {
                objectQualifier += "_";
            }
            databaseOwner = provider.Attributes["databaseOwner"];
            // Same rule with a dot: "dbo" becomes "dbo.".
            if (!string.IsNullOrWhiteSpace(databaseOwner) && !databaseOwner.EndsWith("."))
            {
                databaseOwner += ".";
            }
        }
        public void InsertItem(T entity)
        {
            using (var db = DataContext.Instance())
            {
                var repository = db.GetRepository<T>();
                repository.Insert(entity);
            }
        }

        /// <summary>
        /// Loads the entity through GetItem's GetById lookup and then deletes it, using two
        /// separate contexts.
        /// </summary>
        public void DeleteItem(int itemId)
        {
            var customEntity = this.GetItem(itemId);
            this.DeleteItem(customEntity);
        }

        public void DeleteItem(T entity)
        {
            using (var db = DataContext.Instance())
            {
                var repository = db.GetRepository<T>();
                repository.Delete(entity);
            }
        }

        public IEnumerable<T> GetItems()
        {
            IEnumerable<T> result;
            using (var db = DataContext.Instance())
            {
                var repository = db.GetRepository<T>();
                result = repository.Get();
            }
            return result;
        }

        public T GetItem(int itemId)
        {
            T result;
            using (var db = DataContext.Instance())
            {
                var repository = db.GetRepository<T>();
                result = repository.GetById<int>(itemId);
            }
            return result;
        }
		        
        public void UpdateItem(T entity)
        {
            using (var db = DataContext.Instance())
            {
                var repository = db.GetRepository<T>();
                repository.Update(entity);
            }
        }
        /// <summary>
        /// Runs procedureName exactly as given and passes args positionally; this method adds no
        /// owner or qualifier prefix, which comes only from BuildAdoProcedureName.
        /// </summary>
        public T GetItemFromProcedure(string procedureName,params  object[] args)
        {
            T result;
            using (var db = DataContext.Instance())
            {
                result = db.ExecuteSingleOrDefault<T>(CommandType.StoredProcedure, procedureName, args);
            }
            return result;
        }
        /// <summary>
        /// Same as GetItemFromProcedure, but returns every row the procedure yields, mapped to T.
        /// </summary>
        public IEnumerable<T> GetItemsFromProcedure(string procedureName, params  object[] args)
        {
            IEnumerable<T> result;
            using (var db = DataContext.Instance())
            {
                result = db.ExecuteQuery<T>(CommandType.StoredProcedure, procedureName, args);
            }
            return result;
        }
        /// <summary>
        /// Example: owner "dbo." and qualifier "dnn_" turn "GetAlbums" into "dbo.dnn_GetAlbums".
        /// With both attributes missing, StringBuilder appends nothing for them and the name is
        /// returned bare.
        /// </summary>
        public string BuildAdoProcedureName(string procedure)
        {
            return new StringBuilder()
                .Append(databaseOwner)
                .Append(objectQualifier)
                .Append(procedure)
                .ToString();
        }
    }
}
