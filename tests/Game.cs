// Starts the game as the player does, with the start's own builders and command runner, and keeps what it prints.
using System;
using System.Collections.Generic;
using System.IO;
using Player;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public sealed class Game : IDisposable
    {
        public readonly List<string> Output = new List<string>();
        public readonly CommandRunner Runner;

        public Game(bool _boot = true)
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Engine.Reset();
            Engine.LogSink = Output.Add;
            SceneBuilders.RegisterAll();
            Runner = new CommandRunner(Output.Add);
            if (_boot)
            {
                Runner.Boot();
            }
        }

        // Runs player commands and returns what they printed.
        public List<string> Do(params string[] _commands)
        {
            int first = Output.Count;
            foreach (string c in _commands)
            {
                Runner.Execute(c);
            }
            return Output.GetRange(first, Output.Count - first);
        }

        // Sets a serialized field as the scene file would.
        public static void Set(object _target, string _field, object _value)
        {
            for (Type t = _target.GetType(); t != null; t = t.BaseType)
            {
                System.Reflection.FieldInfo f = t.GetField(_field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (f != null)
                {
                    f.SetValue(_target, _value);
                    return;
                }
            }
            throw new ArgumentException(_field);
        }

        public void Dispose()
        {
            Engine.Reset();
            Engine.LogSink = Console.WriteLine;
        }
    }
}
