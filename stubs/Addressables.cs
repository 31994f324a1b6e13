// Stand-in for Unity's Addressables.
using System.Collections.Generic;

namespace UnityEngine.AddressableAssets;

public static class Addressables
{
    private static readonly Dictionary<object, object> assets = new();

    /// <summary>
    /// Any key yields a cached new T; Addressables fails on unknown keys.
    /// </summary>
    public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key) where T : new() =>
        new((T)(assets.TryGetValue(key, out object asset) ? asset : assets[key] = new T()));
}

public class AsyncOperationHandle<T>(T result) { public T WaitForCompletion() => result; }
