/*
 * Tests ObjectPool through a scene holding one pool set up for a Bullet prefab. The static
 * Instantiate hands out pooled copies, active and placed as asked, and grows the pool when no copy
 * is free. Destroy returns a copy by deactivating it. SetPoolSize shrinks a pool once a frame has
 * run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests;

public class PoolTests
{
    // An ObjectPool pooling `size` Bullets; Other has no pool yet.
    static (GameObject bullet, GameObject other) Setup(int size)
    {
        Host.Reset();
        GameObject bullet = null, other = null;
        // The scene builder runs inside LoadScene, which fills the tuple captured here.
        Host.RegisterScene("Pool", () =>
        {
            bullet = Host.MakeAsset(new GameObject("Bullet"));
            other = Host.MakeAsset(new GameObject("Other"));
            var pool = new GameObject("Pool").AddComponent<ObjectPool>();
            Host.Set(pool, "_pooledPrefabs", new[] { new GameObjectAmount(bullet, size) });
            Host.Set(pool, "_pooledPrefabCollections", new PooledObjectCollection[0]);
        });
        Host.LoadScene("Pool");
        return (bullet, other);
    }

    [Fact]
    public void Pool_HandsOutGrowsAndReuses()
    {
        var (bullet, _) = Setup(2);
        Assert.Equal(2, ObjectPool.GetPoolSize(bullet));
        var a = ObjectPool.Instantiate(bullet, new Vector3(1, 2, 3), Quaternion.identity);
        var b = ObjectPool.Instantiate(bullet);
        Assert.True(a.activeSelf && b.activeSelf);
        Assert.Equal(new Vector3(1, 2, 3), a.transform.position);
        // No copy is free now, so this grows the pool from 2 to 3.
        ObjectPool.Instantiate(bullet);
        Assert.Equal(3, ObjectPool.GetPoolSize(bullet));

        ObjectPool.Destroy(b);
        Assert.False(b.activeSelf);
        // The returned copy is the next one handed out, and the pool does not grow.
        Assert.Same(b, ObjectPool.Instantiate(bullet));
        Assert.Equal(3, ObjectPool.GetPoolSize(bullet));
    }

    [Fact]
    public void Pool_Shrinks_MakesPoolsOnDemand_DestroysStrangers()
    {
        var (bullet, other) = Setup(3);
        var log = new List<string>();
        Host.Output = log.Add;
        var held = ObjectPool.Instantiate(bullet);
        ObjectPool.SetPoolSize(bullet, 1);
        // The shrink takes effect on the frame and leaves the copy still held alive.
        Host.Frame();
        Assert.True(held != null);
        ObjectPool.Destroy(held);
        Assert.Equal(1, ObjectPool.GetPoolSize(bullet));
        // The pool object is the first scene root, and its first child holds the single pooled
        // copy left.
        Assert.Equal(1, Host.Roots[0].transform.GetChild(0).childCount);
        // A shrink past the objects handed out lets them go; each is destroyed when returned.
        held = ObjectPool.Instantiate(bullet);
        ObjectPool.SetPoolSize(bullet, 0);
        Host.Frame();
        Assert.True(held != null);
        ObjectPool.Destroy(held);
        Host.Frame();
        // Unity's == reports a destroyed object as null once the frame has run.
        Assert.True(held == null);
        Assert.Throws<ArgumentOutOfRangeException>(() => ObjectPool.SetPoolSize(bullet, -1));

        // A prefab with no pool gets a new pool of size 1 on first use.
        var made = ObjectPool.Instantiate(other);
        Assert.Equal(1, ObjectPool.GetPoolSize(other));
        ObjectPool.DestroyPool(other);
        Assert.Throws<UnityException>(() => ObjectPool.GetPoolSize(other));
        // With the pool gone, this only logs the first error below; Destroy then logs the second
        // and destroys the copy outright.
        ObjectPool.SetPoolSize(other, 2);
        ObjectPool.Destroy(made);
        Host.Frame();
        Assert.True(made == null);
        Assert.Equal(new[] { "Error: Pool does not exist: Other", "Error: Other(Clone) is not a pooled GameObject." }, log);
    }
}
