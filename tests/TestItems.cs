/*
 * Play-mode checks over every item in GameManager.Game.Items, run in the TestItems scene. Each
 * test waits one frame, instantiates each item's prefab, logs a rich-text line with the item's id,
 * name and prefab, and then inspects the instance. The checks are a ShopItem component, one of two
 * allowed shaders on every material, a PreviewBounds that is not left at its defaults, and a root
 * position of zero. Assert.Fail stops a test at the first failing item, so the closing log line
 * appears only when every item passes.
 */
using System.Collections;
using System.Collections.Generic;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

[TestFixture]
public class TestItems
{
    [SetUp]
    public void Setup()
    {
        SceneManager.LoadScene("TestItems");
    }
    
    [UnityTest]
    public IEnumerator All_Items_Contain_A_ShopItem()
    {
        Debug.Log("All_Items_Contain_A_ShopItem");

        // One frame lets the loaded scene initialise before the item data is read.
        yield return null;
        
        foreach (var item in GameManager.Game.Items.Values)
        {
            var obj = Object.Instantiate(item.prefab);
            // Passing the prefab as the context argument makes the console entry highlight that
            // prefab when selected.
            Debug.Log($"Test for <b>ShopItem</b> on: \t <color=red><b>ID:</b> {item.id}</color> <b>|</b> <color=green><b>Name:</b> {item.name}</color> <b>|</b> <color=blue><b>Prefab:</b> {item.prefab.name}</color>", item.prefab);
            
            if (obj.GetComponent<ShopItem>() == null)
            {
                Assert.Fail($"({item.id} | {item.name} | {item.prefab.name}) does not have ShopItem");
            }
        }
        
        Debug.Log("<b>ShopItem Test: Passed!</b>");
    }
    
    [UnityTest]
    public IEnumerator All_Items_Use_Correct_Shader()
    {
        Debug.Log("All_Items_Use_Correct_Shader");

        yield return null;
        
        foreach (var item in GameManager.Game.Items.Values)
        {
            var obj = Object.Instantiate(item.prefab);
            Debug.Log($"Test for <b>Correct Shader</b> on: \t <color=red><b>ID:</b> {item.id}</color> <b>|</b> <color=green><b>Name:</b> {item.name}</color> <b>|</b> <color=blue><b>Prefab:</b> {item.prefab.name}</color>", item.prefab);

            var renderers = obj.GetComponentsInChildren<Renderer>();

            foreach (var renderer in renderers)
            {
                // Renderers on objects named TextMeshPro are skipped, so text labels may use any
                // shader.
                if (renderer.gameObject.name == "TextMeshPro")
                {
                    continue;
                }
                // renderer.materials returns instanced copies, but each copy keeps the shader
                // assigned in the prefab, so the shader comparison still applies.
                foreach (var material in renderer.materials)
                {
                    // Shader.Find is called for each material, and a material passes only if its
                    // shader is one of the two named shaders.
                    if(material.shader != Shader.Find("Shopkeeper/Surface/Items") && material.shader != Shader.Find("Shopkeeper/Surface/VertexColor"))
                    {
                        Assert.Fail($"{item.name} is not exclusively using Shader: Shopkeeper/Surface/Items or Shopkeeper/Surface/VertexColor");
                    }
                }
            }
        }
        
        Debug.Log("<b>Correct Item Shader Test: Passed!</b>");
    }
    
    [UnityTest]
    public IEnumerator Items_Have_Plausible_PreviewBounds()
    {
        Debug.Log("Items_Have_Plausible_PreviewBounds");

        yield return null;
        
        foreach (var item in GameManager.Game.Items.Values)
        {
            var obj = Object.Instantiate(item.prefab);
            Debug.Log($"Test for <b>Preview Bounds</b> on: \t <color=red><b>ID:</b> {item.id}</color> <b>|</b> <color=green><b>Name:</b> {item.name}</color> <b>|</b> <color=blue><b>Prefab:</b> {item.prefab.name}</color>", item.prefab);
            
            // A missing PreviewBounds fails here, before its bounds are read.
            if (obj.GetComponent<PreviewBounds>() == null)
            {
                Assert.Fail($"({item.id} | {item.name} | {item.prefab.name}) does not have the Preview Bounds component.'");
            }
            else if (obj.GetComponent<PreviewBounds>().bounds == new Bounds())
            {
                Assert.Fail($"({item.id} | {item.name} | {item.prefab.name}) Preview Bounds has default values. Set the bounds to encapsulate the prefab.'");
            }
        }
        
        Debug.Log("<b>Preview Bounds Test: Passed!</b>");
    }
    
    [UnityTest]
    public IEnumerator Items_Have_Transform_On_Zero()
    {
        Debug.Log("Items_Have_Transform_On_Zero");

        yield return null;
        
        foreach (var item in GameManager.Game.Items.Values)
        {
            var obj = Object.Instantiate(item.prefab);
            Debug.Log($"Test for <b>position set to zero</b> on: \t <color=red><b>ID:</b> {item.id}</color> <b>|</b> <color=green><b>Name:</b> {item.name}</color> <b>|</b> <color=blue><b>Prefab:</b> {item.prefab.name}</color>", item.prefab);
            
            // The prefab is instantiated without a position, so the root position is the prefab's
            // own, and any non-zero value fails.
            if (obj.GetComponent<Transform>().position != Vector3.zero)
            {
                Assert.Fail($"({item.id} | {item.name} | {item.prefab.name}) does not have the transform position set to zero.\r\nInstead, the position is set to this: {obj.GetComponent<Transform>().position.ToString()}");
            }
        }
        
        Debug.Log("<b>Preview Bounds Test: Passed!</b>");
    }
}
