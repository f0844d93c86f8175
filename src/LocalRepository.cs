using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using SQLite;
using UnityEngine;

namespace SolveTec
{
    /// <summary>
    /// The saved rows, in one SQLite file in the data folder. Queries go through sqlite-net's
    /// typed API, which passes values as parameters.
    /// </summary>
    public class LocalRepository
    {
        const string DatabaseFile = "local.db";

        static LocalRepository instance;

        readonly SQLiteConnection connection;
        readonly string dataPath;

        /// <summary>
        /// Opened on first use, and opened again when the data folder has changed since.
        /// </summary>
        public static LocalRepository Instance
        {
            get
            {
                if (instance == null || instance.dataPath != Application.persistentDataPath)
                {
                    if (instance != null)
                        instance.connection.Close();
                    instance = new LocalRepository(Application.persistentDataPath);
                }
                return instance;
            }
        }

        LocalRepository(string path)
        {
            dataPath = path;
            Directory.CreateDirectory(path);
            connection = new SQLiteConnection(Path.Combine(path, DatabaseFile));

            CreateTable<LevelProgress>();
            CreateTable<PassiveStat>();
            CreateTable<AchievementProgress>();
            CreateTable<Character>();
        }

        public void CreateTable<T>() where T : new()
        {
            connection.CreateTable<T>();
        }

        public IEnumerable<T> GetAll<T>() where T : new()
        {
            return connection.Table<T>().ToList();
        }

        public IEnumerable<T> SearchFor<T>(Expression<Func<T, bool>> predicate) where T : new()
        {
            return connection.Table<T>().Where(predicate).ToList();
        }

        /// <summary>
        /// Sets the row's id.
        /// </summary>
        public int Insert(object item)
        {
            return connection.Insert(item);
        }

        /// <summary>
        /// Writes the row with the same id; a row not yet inserted changes nothing.
        /// </summary>
        public int Update<T>(T item)
        {
            return connection.Update(item);
        }

        public int UpdateAll(IEnumerable items)
        {
            return connection.UpdateAll(items);
        }

        public int Delete(object item)
        {
            // Nothing to delete, as when a row with no bought tier removes its last one.
            if (item == null)
                return 0;
            return connection.Delete(item);
        }

        public int DeleteAll<T>()
        {
            return connection.DeleteAll<T>();
        }
    }
}
