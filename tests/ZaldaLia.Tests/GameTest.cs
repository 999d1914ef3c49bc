using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZaldaLia.Tests
{
    /// <summary>
    /// Base of the tests: a new run of the engine stand-in with its data folder in a fresh
    /// temporary folder, cleared again afterwards.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;

        protected GameTest()
        {
            Engine.Reset();
            DataPath = Path.Combine(Path.GetTempPath(), "zaldalia-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(Application.DataPathVariable, DataPath);
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }

        /// <summary>Adds a component on a new object with its serialized fields set, as a scene holds it (call inside Engine.Build).</summary>
        protected static T Add<T>(string name, params (string field, object value)[] fields) where T : Component
        {
            T component = new GameObject(name).AddComponent<T>();
            foreach (var (field, value) in fields) SerializedFields.Set(component, field, value);
            return component;
        }
    }
}
