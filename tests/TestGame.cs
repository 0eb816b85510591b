using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs a test body in a fresh world: the game, the stand-ins and this assembly are loaded again
/// in their own load context, so every static starts anew, as in a new process. The body must be
/// a static method or a lambda that captures nothing.
/// </summary>
public static class TestGame
{
    public const float Frame = 1f / 30f;

    public static void Run(Action body)
    {
        var context = new GameContext();
        try
        {
            Type type = context.LoadFromAssemblyPath(typeof(TestGame).Assembly.Location).GetType(body.Method.DeclaringType.FullName);
            MethodInfo method = type.GetMethod(body.Method.Name, BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method.Invoke(method.IsStatic ? null : Activator.CreateInstance(type, true), null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            context.Unload();
        }
    }

    /// <summary>A new empty save folder for the next start.</summary>
    public static string NewSave()
    {
        string dir = Path.Combine(Path.GetTempPath(), "cargame-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        return dir;
    }

    /// <summary>Starts GameManager as the host does, on the save folder set last.</summary>
    public static void Start()
    {
        UnityEngine.Random.InitState(7);
        new GameObject("GameManager").AddComponent<GameManager>();
        Engine.Step(Frame);
    }

    /// <summary>Starts GameManager on a new save holding this PlayerData JSON.</summary>
    public static void StartFrom(string playerDataJson)
    {
        File.WriteAllText(Path.Combine(NewSave(), "PlayerData.json"), playerDataJson);
        Start();
    }

    /// <summary>Drags on the seat field between two screen points, as the host's drag does.</summary>
    public static void Drag(Vector2 from, Vector2 to)
    {
        SeatPanel.Instance.OnBeginDrag(new PointerEventData { position = from });
        SeatPanel.Instance.OnDrag(new PointerEventData { position = to });
        SeatPanel.Instance.OnEndDrag(new PointerEventData { position = to });
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < (int)Math.Round(seconds / Frame); i++)
        {
            Engine.Step(Frame);
        }
    }

    /// <summary>The first active component of that type, as the host's click finds it.</summary>
    public static T Active<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault();
    }

    class GameContext : AssemblyLoadContext
    {
        public GameContext() : base(isCollectible: true)
        {
        }

        protected override Assembly Load(AssemblyName name)
        {
            if (name.Name == "Game" || name.Name == "Stubs" || name.Name == typeof(TestGame).Assembly.GetName().Name)
            {
                return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
            }
            return null;
        }
    }
}
