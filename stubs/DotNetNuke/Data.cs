// Stand-in for DotNetNuke's data layer (DotNetNuke.dll: DataProvider, DataContext, repositories,
// provider configuration and data annotations). No registry serves DotNetNuke; this one maps
// entities onto MariaDB tables through MySqlConnector and Dapper, for a one-portal site.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Xml;
using Dapper;
using DotNetNuke.ComponentModel.DataAnnotations;
using DotNetNuke.Framework.Providers;
using MySqlConnector;

namespace DotNetNuke.ComponentModel.DataAnnotations
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TableNameAttribute : Attribute
    {
        public TableNameAttribute(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class PrimaryKeyAttribute : Attribute
    {
        public PrimaryKeyAttribute(string columnName)
        {
            ColumnName = columnName;
        }

        public string ColumnName { get; private set; }

        /// <summary>
        /// Defaults to false in this stub; in DotNetNuke a primary key is auto-increment unless set
        /// to false.
        /// </summary>
        public bool AutoIncrement { get; set; }
    }

    /// <summary>The property is never read from or written to the table.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreColumnAttribute : Attribute
    {
    }

    /// <summary>The property is read from query results but never written.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ReadOnlyColumnAttribute : Attribute
    {
    }
}

namespace DotNetNuke.Framework.Providers
{
    public class Provider
    {
        public string Name { get; set; }

        public NameValueCollection Attributes { get; } = new NameValueCollection();
    }

    public class ProviderConfiguration
    {
        public string DefaultProvider { get; set; }

        public Hashtable Providers { get; } = new Hashtable();

        /// <summary>Reads the web.config section dotnetnuke/{type}.</summary>
        public static ProviderConfiguration GetProviderConfiguration(string type)
        {
            return (ProviderConfiguration)ConfigurationManager.GetSection("dotnetnuke/" + type);
        }
    }

    public class ProviderConfigurationHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            var configuration = new ProviderConfiguration { DefaultProvider = section.Attributes["defaultProvider"]?.Value };
            foreach (XmlNode node in section.SelectNodes("providers/add"))
            {
                var provider = new Provider { Name = node.Attributes["name"].Value };
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    provider.Attributes.Add(attribute.Name, attribute.Value);
                }
                configuration.Providers[provider.Name] = provider;
            }
            return configuration;
        }
    }
}

namespace DotNetNuke.Data
{
    public class DataProvider
    {
        private readonly Provider provider;

        private DataProvider()
        {
            var configuration = ProviderConfiguration.GetProviderConfiguration("data");
            provider = (Provider)configuration.Providers[configuration.DefaultProvider];
        }

        /// <summary>
        /// Builds a new provider and rereads the config section on every call, unlike DotNetNuke,
        /// which hands out one shared instance.
        /// </summary>
        public static DataProvider Instance()
        {
            return new DataProvider();
        }

        public string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings[provider.Attributes["connectionStringName"]].ConnectionString; }
        }

        public string UpgradeConnectionString
        {
            get { return ConnectionString; }
        }

        /// <summary>The provider's databaseOwner, with a trailing "." when it is not blank.</summary>
        public string DatabaseOwner
        {
            get
            {
                string owner = provider.Attributes["databaseOwner"];
                return string.IsNullOrWhiteSpace(owner) || owner.EndsWith(".") ? owner : owner + ".";
            }
        }

        /// <summary>The provider's objectQualifier, with a trailing "_" when it is not blank.</summary>
        public string ObjectQualifier
        {
            get
            {
                string qualifier = provider.Attributes["objectQualifier"];
                return string.IsNullOrWhiteSpace(qualifier) || qualifier.EndsWith("_") ? qualifier : qualifier + "_";
            }
        }

        /// <summary>What prefixes every table and procedure, e.g. "photoalbum.dnn_".</summary>
        public string ObjectPrefix
        {
            get { return DatabaseOwner + ObjectQualifier; }
        }

        public MySqlConnection OpenConnection()
        {
            var connection = new MySqlConnection(ConnectionString);
            connection.Open();
            return connection;
        }
    }

    public interface IRepository<T> where T : class
    {
        void Insert(T item);
        void Update(T item);
        void Delete(T item);
        IEnumerable<T> Get();
        T GetById<TProperty>(TProperty id);
    }

    public interface IDataContext : IDisposable
    {
        IRepository<T> GetRepository<T>() where T : class;
        IEnumerable<T> ExecuteQuery<T>(CommandType type, string sql, params object[] args);
        T ExecuteSingleOrDefault<T>(CommandType type, string sql, params object[] args);
    }

    public class DataContext : IDataContext
    {
        private readonly MySqlConnection connection;
        private readonly string prefix;

        private DataContext()
        {
            var provider = DataProvider.Instance();
            prefix = provider.ObjectPrefix;
            connection = provider.OpenConnection();
        }

        public static IDataContext Instance()
        {
            return new DataContext();
        }

        public IRepository<T> GetRepository<T>() where T : class
        {
            return new Repository<T>(connection, prefix);
        }

        /// <summary>A stored procedure is called with args as its parameters, in order.</summary>
        public IEnumerable<T> ExecuteQuery<T>(CommandType type, string sql, params object[] args)
        {
            var parameters = new DynamicParameters();
            var names = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                names.Add("@p" + i);
                parameters.Add("p" + i, args[i]);
            }
            if (type == CommandType.StoredProcedure)
            {
                sql = "CALL " + sql + "(" + string.Join(", ", names) + ")";
            }
            return connection.Query<T>(sql, parameters).ToList();
        }

        public T ExecuteSingleOrDefault<T>(CommandType type, string sql, params object[] args)
        {
            return ExecuteQuery<T>(type, sql, args).FirstOrDefault();
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }

    internal class Repository<T> : IRepository<T> where T : class
    {
        private readonly MySqlConnection connection;
        private readonly string table;
        private readonly PrimaryKeyAttribute key;
        private readonly List<PropertyInfo> writable;

        public Repository(MySqlConnection connection, string prefix)
        {
            this.connection = connection;
            table = prefix + typeof(T).GetCustomAttribute<TableNameAttribute>().TableName;
            key = typeof(T).GetCustomAttribute<PrimaryKeyAttribute>();
            writable = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite
                    && p.GetCustomAttribute<IgnoreColumnAttribute>() == null
                    && p.GetCustomAttribute<ReadOnlyColumnAttribute>() == null)
                .ToList();
        }

        private PropertyInfo KeyProperty
        {
            // The key's column name doubles as the property name here; DotNetNuke's
            // PrimaryKeyAttribute also keeps a separate PropertyName.
            get { return typeof(T).GetProperty(key.ColumnName); }
        }

        private DynamicParameters Parameters(T item, IEnumerable<PropertyInfo> columns)
        {
            var parameters = new DynamicParameters();
            foreach (var column in columns)
            {
                parameters.Add(column.Name, column.GetValue(item));
            }
            return parameters;
        }

        /// <summary>An auto-increment key is left to the database and set back on the item.</summary>
        public void Insert(T item)
        {
            var columns = writable.Where(p => !(key.AutoIncrement && p.Name == key.ColumnName)).ToList();
            string sql = "INSERT INTO " + table + " (" + string.Join(", ", columns.Select(p => "`" + p.Name + "`"))
                + ") VALUES (" + string.Join(", ", columns.Select(p => "@" + p.Name)) + ")";
            connection.Execute(sql, Parameters(item, columns));
            if (key.AutoIncrement)
            {
                var id = connection.ExecuteScalar<long>("SELECT LAST_INSERT_ID()");
                KeyProperty.SetValue(item, Convert.ChangeType(id, KeyProperty.PropertyType));
            }
        }

        public void Update(T item)
        {
            var columns = writable.Where(p => p.Name != key.ColumnName).ToList();
            string sql = "UPDATE " + table + " SET " + string.Join(", ", columns.Select(p => "`" + p.Name + "` = @" + p.Name))
                + " WHERE `" + key.ColumnName + "` = @" + key.ColumnName;
            connection.Execute(sql, Parameters(item, columns.Concat(new[] { KeyProperty })));
        }

        public void Delete(T item)
        {
            connection.Execute("DELETE FROM " + table + " WHERE `" + key.ColumnName + "` = @id", new { id = KeyProperty.GetValue(item) });
        }

        public IEnumerable<T> Get()
        {
            return connection.Query<T>("SELECT * FROM " + table).ToList();
        }

        public T GetById<TProperty>(TProperty id)
        {
            return connection.Query<T>("SELECT * FROM " + table + " WHERE `" + key.ColumnName + "` = @id", new { id }).FirstOrDefault();
        }
    }
}
