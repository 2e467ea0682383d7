/*
 * The race car: its bomb and turbo stores (barrels of Value up to MaxValue) and its engine, which
 * can be stopped.
 */
using System;
using UnityEngine;

public class Car2DController : MonoBehaviour
{
    public Module BombModule = new Module();
    public Module TurboModule = new Module();
    public Engine EngineModule = new Engine();

    [Serializable]
    public class Barrel
    {
        public float Value;
        public float MaxValue;
    }

    [Serializable]
    public class Module
    {
        public Barrel _Barrel = new Barrel();
    }

    [Serializable]
    public class Engine
    {
        public bool IsBroken;

        /// <summary>Stops the engine (true) or lets it run again (false).</summary>
        public void Break(bool broken)
        {
            IsBroken = broken;
        }
    }
}
