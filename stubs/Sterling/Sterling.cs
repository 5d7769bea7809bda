// Replacement for Wintellect Sterling: the engine, databases, tables and indexes that the app calls, kept in isolated storage.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text.Json;
using Wintellect.Sterling.Database;
using Wintellect.Sterling.Indexes;
using Wintellect.Sterling.IsolatedStorage;

namespace Wintellect.Sterling
{
    public enum SterlingLogLevel
    {
        Verbose,
        Information,
        Warning,
        Error,
        Critical
    }

    /// <summary>
    /// Writes the engine's messages of its level and above to the debug output until Detach.
    /// </summary>
    public class SterlingDefaultLogger
    {
        static readonly List<SterlingDefaultLogger> attached = new List<SterlingDefaultLogger>();
        readonly SterlingLogLevel minimumLevel;

        public SterlingDefaultLogger(SterlingLogLevel minimumLevel)
        {
            this.minimumLevel = minimumLevel;
            attached.Add(this);
        }

        public void Detach()
        {
            attached.Remove(this);
        }

        internal static void Log(SterlingLogLevel level, string message)
        {
            foreach (SterlingDefaultLogger logger in attached.Where(logger => level >= logger.minimumLevel))
                Debug.WriteLine("Sterling {0}: {1}", level, message);
        }
    }

    public class SterlingEngine : IDisposable
    {
        public SterlingEngine()
        {
            SterlingDatabase = new SterlingDatabase(this);
        }

        public SterlingDatabase SterlingDatabase { get; private set; }

        internal bool Activated { get; private set; }

        public void Activate()
        {
            Activated = true;
            SterlingDefaultLogger.Log(SterlingLogLevel.Information, "engine activated");
        }

        public void Dispose()
        {
            Activated = false;
            SterlingDefaultLogger.Log(SterlingLogLevel.Information, "engine disposed");
        }
    }

    public class SterlingDatabase
    {
        readonly SterlingEngine engine;

        internal SterlingDatabase(SterlingEngine engine)
        {
            this.engine = engine;
        }

        /// <summary>
        /// Builds the database's tables and reads back what the driver last stored for it.
        /// </summary>
        public ISterlingDatabaseInstance RegisterDatabase<T>(IsolatedStorageDriver driver) where T : BaseDatabaseInstance, new()
        {
            if (!engine.Activated)
                throw new InvalidOperationException("The Sterling engine is not activated.");
            var database = new T();
            database.Open(driver);
            SterlingDefaultLogger.Log(SterlingLogLevel.Information, "registered " + database.Name);
            return database;
        }
    }

    public interface ISterlingDatabaseInstance
    {
        object Save<T>(T instance) where T : class, new();

        void Flush();

        void Delete(Type type, object key);

        List<TableIndex<T, TIndex, TKey>> Query<T, TIndex, TKey>(string indexName) where T : class, new();
    }
}

namespace Wintellect.Sterling.Database
{
    public interface ITableDefinition
    {
    }

    /// <summary>
    /// Each record is kept as it was when saved, with its key and indexes computed from it.
    /// </summary>
    internal class TableDefinition : ITableDefinition
    {
        internal TableDefinition(Type tableType, Func<object, object> key)
        {
            TableType = tableType;
            Key = key;
        }

        internal Type TableType { get; private set; }

        internal Func<object, object> Key { get; private set; }

        internal Dictionary<string, Func<object, object>> Indexes { get; } = new Dictionary<string, Func<object, object>>();

        internal Dictionary<object, (string Record, Dictionary<string, object> Indexes)> Rows { get; } =
            new Dictionary<object, (string, Dictionary<string, object>)>();

        internal object Put(object instance)
        {
            object key = Key(instance);
            Rows[key] = (JsonSerializer.Serialize(instance, TableType), Indexes.ToDictionary(index => index.Key, index => index.Value(instance)));
            return key;
        }
    }

    public static class TableDefinitionExtensions
    {
        public static ITableDefinition WithIndex<T, TIndex, TKey>(this ITableDefinition table, string name, Func<T, TIndex> indexer) where T : class, new()
        {
            ((TableDefinition)table).Indexes[name] = instance => indexer((T)instance);
            return table;
        }
    }

    public abstract class BaseDatabaseInstance : ISterlingDatabaseInstance
    {
        List<TableDefinition> tables;
        IsolatedStorageDriver driver;

        public abstract string Name { get; }

        protected abstract List<ITableDefinition> RegisterTables();

        protected ITableDefinition CreateTableDefinition<T, TKey>(Func<T, TKey> keyFunction) where T : class, new()
        {
            return new TableDefinition(typeof(T), instance => keyFunction((T)instance));
        }

        internal void Open(IsolatedStorageDriver storageDriver)
        {
            driver = storageDriver;
            tables = RegisterTables().Cast<TableDefinition>().ToList();
            string stored = driver.Load(Name);
            if (stored == null)
                return;
            var records = JsonSerializer.Deserialize<Dictionary<string, List<string>>>(stored);
            foreach (TableDefinition table in tables.Where(table => records.ContainsKey(table.TableType.FullName)))
                foreach (string record in records[table.TableType.FullName])
                    table.Put(JsonSerializer.Deserialize(record, table.TableType));
        }

        TableDefinition Table(Type type)
        {
            return tables.Single(table => table.TableType == type);
        }

        /// <summary>
        /// Save only changes the table in memory, and nothing reaches isolated storage until Flush.
        /// Records saved after the last Flush are therefore lost when the app ends. Sterling, by
        /// contrast, writes each saved instance through its driver at once.
        /// </summary>
        public object Save<T>(T instance) where T : class, new()
        {
            return Table(typeof(T)).Put(instance);
        }

        public void Flush()
        {
            driver.Store(Name, JsonSerializer.Serialize(tables.ToDictionary(
                table => table.TableType.FullName,
                table => table.Rows.Values.Select(row => row.Record).ToList())));
        }

        public void Delete(Type type, object key)
        {
            Table(type).Rows.Remove(key);
        }

        public List<TableIndex<T, TIndex, TKey>> Query<T, TIndex, TKey>(string indexName) where T : class, new()
        {
            return Table(typeof(T)).Rows.Select(row => new TableIndex<T, TIndex, TKey>(
                (TIndex)row.Value.Indexes[indexName],
                new Lazy<T>(() => JsonSerializer.Deserialize<T>(row.Value.Record)))).ToList();
        }
    }
}

namespace Wintellect.Sterling.Indexes
{
    public class TableIndex<T, TIndex, TKey>
    {
        internal TableIndex(TIndex index, Lazy<T> lazyValue)
        {
            Index = index;
            LazyValue = lazyValue;
        }

        public TIndex Index { get; private set; }

        public Lazy<T> LazyValue { get; private set; }
    }
}

namespace Wintellect.Sterling.Linq
{
    internal class Namespace
    {
    }
}

namespace Wintellect.Sterling.IsolatedStorage
{
    /// <summary>
    /// Keeps each database as one file in the application's isolated storage.
    /// </summary>
    public class IsolatedStorageDriver
    {
        internal string Load(string databaseName)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(databaseName + ".json"))
                    return null;
                using (var reader = new StreamReader(store.OpenFile(databaseName + ".json", FileMode.Open)))
                    return reader.ReadToEnd();
            }
        }

        internal void Store(string databaseName, string contents)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var writer = new StreamWriter(store.OpenFile(databaseName + ".json", FileMode.Create)))
                writer.Write(contents);
        }
    }
}
