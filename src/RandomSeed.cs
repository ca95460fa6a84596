using System;

// Seeds UnityEngine.Random for the scope of a using block, then puts the previous sequence back.
public class RandomSeed : IDisposable
{
    private readonly UnityEngine.Random.State m_previous;

    public RandomSeed(int _seed)
    {
        m_previous = UnityEngine.Random.state;
        UnityEngine.Random.InitState(_seed);
    }

    public void Dispose()
    {
        UnityEngine.Random.state = m_previous;
    }
}
