/*
 * Checks that the player prefab at Resources path Prefabs/Player has its references set once
 * instantiated. Each test loads the empty scene, instantiates one copy and asserts that one field
 * is not null.
 */
using UnityEngine;
using NUnit.Framework;
using UnityEngine.SceneManagement;

[TestFixture]
public class TestPlayer
{
    [SetUp]
    public void Setup()
    {
        SceneManager.LoadScene("TestEmpty");
    }

    [Test]
    public void Rigidbody_Is_Not_Null()
    {
        Debug.Log("Rigidbody_Is_Not_Null");
        // Resources.Load returns null for a missing prefab, and Instantiate then throws before the
        // assertion is reached.
        var player = GameObject.Instantiate(Resources.Load<Player>("Prefabs/Player"));
        Assert.IsNotNull(player.rb);
    }

    [Test]
    public void Awareness_Is_Not_Null()
    {
        Debug.Log("Awareness_Is_Not_Null");
        var player = GameObject.Instantiate(Resources.Load<Player>("Prefabs/Player"));
        Assert.IsNotNull(player.awareness);
    }
}
