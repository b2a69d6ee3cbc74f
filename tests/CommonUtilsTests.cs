/*
 * Checks the static CommonUtils helpers on bare game objects placed along the x axis. It covers
 * picking the closest object when distances tie, when one object is excluded, and when entries are
 * null or destroyed. It also covers layer filtering, mapping colliders back to their objects, and
 * random points inside a mesh's bounds. Each test begins with Engine.Reset.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CommonUtilsTests
{
    /// <summary>
    /// The object sits at (x, 0, 0), so its distance from an object made with At(0) is simply |x|.
    /// </summary>
    static GameObject At(float x, int layer = 0)
    {
        var gameObject = new GameObject { layer = layer };
        gameObject.transform.position = new Vector3(x, 0, 0);
        return gameObject;
    }

    [Fact]
    public void ClosestKeepsTheFirstOfEqualDistancesSkipsTheCurrentAndPrunesDestroyed()
    {
        Engine.Reset();
        GameObject from = At(0), right = At(2), left = At(-2), near = At(1), gone = At(.5f);
        // right and left are both 2 away; right is listed first and wins the tie, and the null
        // entry is passed over.
        Assert.Same(right, CommonUtils.GetClosestObject(new List<GameObject> { right, left, null }, from.transform, null));
        // near, at 1, would be closest, but it is passed as the object to skip, so the tie between
        // right and left again goes to right.
        Assert.Same(right, CommonUtils.GetClosestObject(new List<GameObject> { near, right, left }, from.transform, near));
        // With the skipped object as the only entry there is no candidate left.
        Assert.Null(CommonUtils.GetClosestObject(new List<GameObject> { near }, from.transform, near));

        Object.Destroy(gone);
        // gone counts as destroyed only after this frame; alive at 0.5, it would otherwise be the
        // closest.
        Engine.Frame();
        var list = new List<GameObject> { gone, right, left };
        Assert.Same(right, CommonUtils.GetClosestGameObjectToTarget(list, from));
        // The call also removes the destroyed entry from the list it was given and keeps the rest
        // in order.
        Assert.Equal(new[] { right, left }, list);
        Assert.Null(CommonUtils.GetClosestGameObjectToTarget(new List<GameObject> { gone }, from));
    }

    [Fact]
    public void LayerQueriesCollidersAndRandomPointsInAMesh()
    {
        Engine.Reset();
        var objects = new List<GameObject> { At(0, 3), At(1, 5) };
        Assert.True(CommonUtils.ContainsGameObjectInLayer(objects, 5));
        Assert.False(CommonUtils.ContainsGameObjectInLayer(objects, 4));
        Assert.Equal(new[] { objects[1] }, CommonUtils.GetAllGameObjectsInLayer(objects, 5));
        var collider = objects[1].AddComponent<BoxCollider>();
        Assert.Equal(new[] { objects[1] }, CommonUtils.ColliderArrayToGameObjectList(new Collider[] { collider }));

        var field = At(10);
        field.transform.localScale = new Vector3(4, 1, 2);
        field.AddComponent<MeshRenderer>();
        // The stub MeshRenderer gives a 4 x 1 x 2 box centred on (10, 0, 0), so x must fall in
        // 8..12 and z in -1..1, while y is expected to be exactly 1.
        var point = CommonUtils.getRandomPositionFromGameObjectMesh(field);
        Assert.InRange(point.x, 8, 12);
        Assert.Equal(1, point.y);
        Assert.InRange(point.z, -1, 1);
    }
}
