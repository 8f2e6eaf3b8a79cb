using NUnit.Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

using Object = UnityEngine.Object;

/// <summary>
/// Checks each prefab in the Furniture catalog, one category key at a time: "furniture",
/// "decoration", "wall" and "floor". Assert.Fail throws, so a test stops at the first bad prefab,
/// and later ones go unchecked until it passes. Instances made here are never destroyed; the scene
/// reload in Setup replaces them before the next test.
/// </summary>
[TestFixture]
public class TestFurniture
{
    [SetUp]
    public void Setup()
    {
        // LoadScene replaces the current scene, but the load only completes on the next frame.
        SceneManager.LoadScene("TestFurniture");
    }
    //For our test we load a new scene and inside.

    // A UnityTest behaves like a coroutine in PlayMode
    // and allows you to yield null to skip a frame in EditMode
    [UnityTest]
    public IEnumerator Furniture_Contain_A_ShopObject() //We ensure that all furniture contains a ShopObject.
    {
        Debug.Log(nameof(Furniture_Contain_A_ShopObject));
        // This wait lets the scene from Setup finish loading, so GameManager.Game and its catalog
        // are ready before they are read.
        yield return null; //Stalls until the next frame or something i think.

        // The ShopObject must sit on the prefab root; one on a child does not count.
        foreach (Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            //We make an object out of prefab.
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            if (obj.GetComponent<ShopObject>() == null)
            {
                Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") does not have ShopObject");
            }
        }
        Debug.Log("<b>ShopObject Test: Passed!</b>");
    }

    [Test]
    public void ShopObject_Contains_Placement_Dust()
    {
        Debug.Log(nameof(ShopObject_Contains_Placement_Dust));

        foreach(Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            // Relies on every furniture prefab having a ShopObject, which
            // Furniture_Contain_A_ShopObject checks. A placementDust array with no entries fails.
            if(obj.GetComponent<ShopObject>().placementDust.Length < 1)
            {
                Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") does not have Placement Dust!");
            }
        }
        Debug.Log("<b>Placement Dust Test: Passed!</b>");
    }

    [Test]
    public void Furniture_Prefab_AccessPoints_Are_Default_Layer()
    {
        Debug.Log(nameof(Furniture_Prefab_AccessPoints_Are_Default_Layer));

        foreach(Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            // Iterating a Transform visits only its direct children, and this reads the prefab
            // asset itself, so access points nested deeper are not checked. Layer 0 is Unity's
            // Default layer.
            foreach(Transform child in furnitureObj.prefab.transform)
            {
                if (child.GetComponent<AccessPoint>() != null)
                {
                    if (child.gameObject.layer != 0)
                    {
                        Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") prefab's access points are not in the default layer");
                    }
                }
            }
        }

        Debug.Log("<b>Access Point Layer Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Furniture_Are_Interactable() //We ensure that furniture are interactable.
    {
        Debug.Log(nameof(Furniture_Are_Interactable));
        yield return null; //Stalls until the next frame or something i think.

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(furnitureObj.prefab);
            ShopObject shopObj = obj.GetComponent<ShopObject>();

            // A ShopObject alone is not enough; its interactable must be set.
            if (shopObj.interactable == null)
            {
                Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") does not have <b>Interactable</b>");
            }
        }
        Debug.Log("<b>Interactable Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Furniture_Use_Correct_Shader() //We ensure that furnitures uses the correct shader.
    {
        Debug.Log(nameof(Furniture_Use_Correct_Shader));
        yield return null; //Stalls until the next frame or something i think.

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            ShopObject shopObj = obj.GetComponent<ShopObject>();

            // Every material in the interactable's originalMaterials must use one of three
            // shaders. Decorations also allow Structure Transparent, walls also allow Structure
            // Door, and floors allow only Structure.
            foreach (Material mat in shopObj.interactable.originalMaterials)
            {
                if (mat.shader != Shader.Find("Shopkeeper/Surface/Structure") && mat.shader != Shader.Find("Shopkeeper/Surface/Items") && mat.shader != Shader.Find("Shopkeeper/Surface/Structure Outline"))
                {
                    Assert.Fail(furnitureObj.name + " does not have shader: Shopkeeper/Surface/Structure or Shopkeeper/Surface/Items or Shopkeeper/Surface/Structure Outline" +
                        "\r\nInstead, it has a " + mat.shader);
                }
            }
        }
        Debug.Log("<b>Correct Furniture Shader Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Furniture_Is_Tagged_As_Interactable() //We ensure that furnitures uses are Interactable.
    {
        Debug.Log(nameof(Furniture_Is_Tagged_As_Interactable));
        yield return null; //Stalls until the next frame or something i think.

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(furnitureObj.prefab);
            // The tag is read from the root only.
            if (obj.tag != "Interactable")
            {
                Assert.Fail(furnitureObj.name + " is not tagged as: 'Interactable'");
            }
        }
        Debug.Log("<b>Interactable Tag Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Furniture_Has_A_Rigidbody() //We ensure that all furniture has Rigidbodies.
    {
        Debug.Log(nameof(Furniture_Has_A_Rigidbody));
        yield return null; //Stalls until the next frame or something i think.

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            // The Rigidbody must be on the root.
            if (obj.GetComponent<Rigidbody>() == null)
            {
                Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") does not have a Rigidbody");
            }
        }
        Debug.Log("<b>Furniture Rigidbody Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Furniture_Has_A_Collider() //We ensure that all furniture has Colliders.
    {
        Debug.Log(nameof(Furniture_Has_A_Collider));
        yield return null; //Stalls until the next frame or something i think.

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            // Any collider type passes, but only on the root.
            if (obj.GetComponent<Collider>() == null)
            {
                Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") does not have a Collider");
            }
        }
        Debug.Log("<b>Furniture Collider Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Furniture_Has_A_Nav_Mesh_Obstacle() //We ensure that all furniture has Colliders.
    {
        Debug.Log(nameof(Furniture_Has_A_Nav_Mesh_Obstacle));
        yield return null; //Stalls until the next frame or something i think.

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            // The NavMeshObstacle must be on the root.
            if (obj.GetComponent<NavMeshObstacle>() == null)
            {
                Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") does not have a Nav Mesh Obstacle");
            }
        }
        Debug.Log("<b>Furniture Collider Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Furniture_Has_Meshes_Assigned_To_All_MeshFilters()
    {
        Debug.Log(nameof(Furniture_Has_Meshes_Assigned_To_All_MeshFilters));
        yield return null;

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            // GetComponentsInChildren skips inactive children by default, so their filters go
            // unchecked. An empty MeshFilter on the root or any active child fails.
            MeshFilter[] meshFilters = obj.GetComponentsInChildren<MeshFilter>();
            foreach (MeshFilter mF in meshFilters)
            {
                if (mF.sharedMesh == null)
                {
                    Assert.Fail(furnitureObj.name + " is missing a mesh");
                }
            }
        }
        Debug.Log("<b>Furniture Meshes Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Furniture_Has_AccessPoints()
    {
        Debug.Log(nameof(Furniture_Has_AccessPoints));
        yield return null;

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            // CraftingStation prefabs are exempt. For the rest, only a null accessPoints fails; an
            // empty collection passes.
            if (obj.GetComponent<CraftingStation>() == null && obj.GetComponent<ShopObject>().accessPoints == null)
            {
                Assert.Fail(furnitureObj.name + " is missing an AccessPoint");
            }
        }
        Debug.Log("<b>Furniture Access Points Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Furniture_AccessPoints_Have_Correct_Layermask()
    {
        Debug.Log(nameof(Furniture_AccessPoints_Have_Correct_Layermask));
        yield return null;

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            if (obj.GetComponent<CraftingStation>() == null && obj.GetComponent<ShopObject>().accessPoints != null)
            {
                foreach (AccessPoint accessPoint in obj.GetComponent<ShopObject>().accessPoints)
                {
                    Debug.Log("Checking the next access point...");
                    // The mask must equal Wall plus Interactable exactly. A mask with any other
                    // layer added fails, as does one missing either layer.
                    if (accessPoint.layerMask != LayerMask.GetMask(new string[] { "Wall", "Interactable" }))
                    {
                        Assert.Fail(furnitureObj.name + " has an Access Point that has a layer mask not exclusively to Interactable and Wall.");
                    }
                }
            }
        }
        Debug.Log("<b>Furniture Access Points Test: Passed!</b>");
    }

    /// <summary>
    /// This test and the four after it walk the same access points, skipping CraftingStation
    /// prefabs and a null list. They need a SphereCollider, a MeshRenderer, a PlacementValidation,
    /// a Rigidbody and the Interactable tag on each one.
    /// </summary>
    [UnityTest]
    public IEnumerator Furniture_AccessPoints_Have_SphereCollider()
    {
        Debug.Log(nameof(Furniture_AccessPoints_Have_SphereCollider));
        yield return null;

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            if (obj.GetComponent<CraftingStation>() == null && obj.GetComponent<ShopObject>().accessPoints != null)
            {
                foreach (AccessPoint accessPoint in obj.GetComponent<ShopObject>().accessPoints)
                {
                    Debug.Log("Checking the next access point...");
                    SphereCollider colliderForAccessPoint = accessPoint.GetComponent<SphereCollider>();
                    if (colliderForAccessPoint == null)
                    {
                        Assert.Fail(furnitureObj.name + " has an Access Point that has no collider.");
                    }
                }
            }
        }
        Debug.Log("<b>Furniture Access Points Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Furniture_AccessPoints_Have_MeshRenderer()
    {
        Debug.Log(nameof(Furniture_AccessPoints_Have_MeshRenderer));
        yield return null;

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            if (obj.GetComponent<CraftingStation>() == null && obj.GetComponent<ShopObject>().accessPoints != null)
            {
                foreach (AccessPoint accessPoint in obj.GetComponent<ShopObject>().accessPoints)
                {
                    Debug.Log("Checking the next access point...");
                    MeshRenderer mRenderer = accessPoint.GetComponent<MeshRenderer>();
                    if (mRenderer == null)
                    {
                        Assert.Fail(furnitureObj.name + " has an Access Point that has no renderer.");
                    }
                }
            }
        }
        Debug.Log("<b>Furniture Access Points Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Furniture_AccessPoints_Have_PlacementValidation()
    {
        Debug.Log(nameof(Furniture_AccessPoints_Have_PlacementValidation));
        yield return null;

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            if (obj.GetComponent<CraftingStation>() == null && obj.GetComponent<ShopObject>().accessPoints != null)
            {
                foreach (AccessPoint accessPoint in obj.GetComponent<ShopObject>().accessPoints)
                {
                    PlacementValidation pValidation = accessPoint.GetComponent<PlacementValidation>();
                    if (pValidation == null)
                    {
                        Assert.Fail(furnitureObj.name + " has an Access Point that has no placement validation.");
                    }
                }
            }
        }
        Debug.Log("<b>Furniture Access Points Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Furniture_AccessPoints_Have_RigidBody()
    {
        Debug.Log(nameof(Furniture_AccessPoints_Have_RigidBody));
        yield return null;

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            if (obj.GetComponent<CraftingStation>() == null && obj.GetComponent<ShopObject>().accessPoints != null)
            {
                foreach (AccessPoint accessPoint in obj.GetComponent<ShopObject>().accessPoints)
                {
                    Rigidbody rb = accessPoint.GetComponent<Rigidbody>();
                    if (rb == null)
                    {
                        Assert.Fail(furnitureObj.name + " has an Access Point that has no Rigidbody.");
                    }
                }
            }
        }
        Debug.Log("<b>Furniture Access Points Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Furniture_AccessPoints_Are_Tagged_As_Interactable()
    {
        Debug.Log(nameof(Furniture_AccessPoints_Are_Tagged_As_Interactable));
        yield return null;

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            if (obj.GetComponent<CraftingStation>() == null && obj.GetComponent<ShopObject>().accessPoints != null)
            {
                foreach (AccessPoint accessPoint in obj.GetComponent<ShopObject>().accessPoints)
                {
                    if (!accessPoint.CompareTag("Interactable"))
                    {
                        Assert.Fail(furnitureObj.name + " has an Access Point that has not tagged as interactable.");
                    }
                }
            }
        }
        Debug.Log("<b>Furniture Access Points Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Decoration_Use_Correct_Shader() //We ensure that furnitures uses the correct shader.
    {
        Debug.Log(nameof(Decoration_Use_Correct_Shader));
        yield return null; //Stalls until the next frame or something i think.

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["decoration"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            ShopObject shopObj = obj.GetComponent<ShopObject>();

            foreach (Material mat in shopObj.interactable.originalMaterials)
            {
                // Decorations accept Structure Transparent on top of the three furniture shaders.
                if (mat.shader != Shader.Find("Shopkeeper/Surface/Structure") && mat.shader != Shader.Find("Shopkeeper/Surface/Structure Transparent") && mat.shader != Shader.Find("Shopkeeper/Surface/Items") && mat.shader != Shader.Find("Shopkeeper/Surface/Structure Outline"))
                {
                    Assert.Fail(furnitureObj.name + " does not have shader: Shopkeeper/Surface/Structure or Shopkeeper/Surface/Items or Shopkeeper/Surface/Structure Outline" +
                        "\r\nInstead, it has a " + mat.shader);
                }
            }
        }
        Debug.Log("<b>Correct Furniture Shader Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Decoration_Are_Interactable() //We ensure that decorations are interactable.
    {
        Debug.Log(nameof(Decoration_Are_Interactable));
        yield return null; //Stalls until the next frame or something i think.

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["decoration"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(furnitureObj.prefab);
            ShopObject shopObj = obj.GetComponent<ShopObject>();

            if (shopObj.interactable == null)
            {
                Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") does not have <b>Interactable</b>");
            }
        }
        Debug.Log("<b>Interactable Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Decoration_Has_A_Collider() //We ensure that all decoration has Colliders.
    {
        Debug.Log(nameof(Decoration_Has_A_Collider));
        yield return null; //Stalls until the next frame or something i think.

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["decoration"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            if (obj.GetComponent<Collider>() == null)
            {
                Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") does not have a Collider");
            }
        }
        Debug.Log("<b>Furniture Collider Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Decoration_Is_Tagged_As_Interactable() //We ensure that decorations uses are Interactable.
    {
        Debug.Log(nameof(Decoration_Is_Tagged_As_Interactable));
        yield return null; //Stalls until the next frame or something i think.

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["decoration"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(furnitureObj.prefab);
            // Decorations may be tagged Carpet instead of Interactable.
            if (obj.tag != "Interactable" && obj.tag != "Carpet")
            {
                Assert.Fail(furnitureObj.name + " is not tagged as: 'Interactable'");
            }
        }
        Debug.Log("<b>Interactable Tag Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Decoration_Has_Meshes_Assigned_To_All_MeshFilters()
    {
        Debug.Log(nameof(Decoration_Has_Meshes_Assigned_To_All_MeshFilters));
        yield return null;

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["decoration"].Values)
        {
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            MeshFilter[] meshFilters = obj.GetComponentsInChildren<MeshFilter>();
            foreach (MeshFilter mF in meshFilters)
            {
                if (mF.sharedMesh == null)
                {
                    Assert.Fail(furnitureObj.name + " is missing a mesh");
                }
            }
        }
        Debug.Log("<b>Furniture Meshes Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Decoration_Has_A_Nav_Mesh_Obstacle() //We ensure that all furniture has Colliders.
    {
        Debug.Log(nameof(Decoration_Has_A_Nav_Mesh_Obstacle));
        yield return null; //Stalls until the next frame or something i think.

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["decoration"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            if (obj.GetComponent<NavMeshObstacle>() == null)
            {
                Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") does not have a Nav Mesh Obstacle");
            }
        }
        Debug.Log("<b>Furniture Collider Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator AccessPoints_Are_Disabled_By_Default()
    {
        Debug.Log(nameof(AccessPoints_Are_Disabled_By_Default));
        yield return null;

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(furnitureObj.prefab);
            // Unlike the access point tests above, this one has no CraftingStation exemption, so
            // every furniture ShopObject needs a non-null accessPoints. activeSelf reads the
            // access point's own flag, so one that is active under an inactive parent still fails.
            ShopObject shopObj = obj.GetComponent<ShopObject>();

            // Check if any access points are enabled
            if (shopObj.accessPoints.Count > 0)
            {
                foreach (var accessPoint in shopObj.accessPoints)
                {
                    if (accessPoint.gameObject.activeSelf)
                    {
                        Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") has one or more AccessPoints enabled by default");
                    }
                }
            }
        }
        Debug.Log("<b>Furniture AccessPoint Are Disabled By Default Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Walls_Are_Tagged_As_Wall()
    {
        Debug.Log(nameof(Walls_Are_Tagged_As_Wall));
        yield return null;

        // Entrance ids are exempt from the Wall tag here and from the Wall layer in the next test.
        // The match is on id, and any id containing "entrance" counts.
        foreach (Furniture wallObj in GameManager.Game.Furniture["wall"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(wallObj.prefab);

            // Checks if the wall is tagged as 'Wall'
            if (obj.tag != "Wall" && !wallObj.id.Contains("entrance"))
            {
                Assert.Fail("(" + wallObj.id + " | " + wallObj.name + " | " + wallObj.prefab.name + ") is not tagged as 'Wall'");
            }
        }
        Debug.Log("<b>Wall Tag Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Walls_Have_Layer_Set_To_Wall()
    {
        Debug.Log(nameof(Walls_Have_Layer_Set_To_Wall));
        yield return null;

        // NameToLayer returns -1 when no layer has that name, and then every non-entrance wall
        // fails.
        foreach (Furniture wallObj in GameManager.Game.Furniture["wall"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(wallObj.prefab);

            //Check if the wall is set to 'Wall' layer
            if (obj.layer != LayerMask.NameToLayer("Wall") && !wallObj.id.Contains("entrance"))
            {
                Assert.Fail("(" + wallObj.id + " | " + wallObj.name + " | " + wallObj.prefab.name + ") is not set to layer 'Wall'");
            }
        }
        Debug.Log("<b>Wall Layer Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Doors_Have_Proper_Collider_Sizes()
    {
        Debug.Log(nameof(Doors_Have_Proper_Collider_Sizes));
        yield return null;

        foreach (Furniture wallObj in GameManager.Game.Furniture["wall"].Values)
        {
            GameObject obj = Object.Instantiate(wallObj.prefab);

            if (obj.GetComponentInChildren<DoorFrame>() != null)
            {
                // The two frame colliders are 0.225 wide and centred at 0.1125 and 0.8875. They
                // span x 0 to 0.225 and 0.775 to 1.0, leaving a 0.55 opening between them, and
                // stand 2 high from y 0.
                Vector3 colliderCentre = new Vector3(0.1125f, 1f, 0f);
                Vector3 colliderSize = new Vector3(0.225f, 2f, 0.12f);

                //Test for DoorFrame.
                //Should have two colliders (i can't think of a way to just add colliders to things without adding a child object)
                BoxCollider[] doorFrameColliders = obj.GetComponents<BoxCollider>();
                // Only prefabs with a DoorFrame somewhere below are checked, but the colliders are
                // read from the root. Assert.Fail throws, so with fewer than two colliders the
                // indexing below never runs. Only the first two in component order are compared;
                // any further ones are ignored.
                if (doorFrameColliders.Length < 2) // Less than two colliders should be impossible.
                {
                    Assert.Fail("(" + wallObj.id + " | " + wallObj.name + " | " + wallObj.prefab.name + ") does not have two colliders!");
                }

                // First collider.
                if (doorFrameColliders[0].center != colliderCentre || doorFrameColliders[0].size != colliderSize)
                {
                    // Unity's Vector3 comparison is approximate, so tiny float drift in the saved
                    // prefab does not fail.
                    Assert.Fail("(" + wallObj.id + " | " + wallObj.name + " | " + wallObj.prefab.name + ")'s first collider does not fit within the needed parameters! Those are; center: (0.1125f, 1f, 0f), size: (0.225f, 2f, 0.12f)");
                }

                // Second collider.
                colliderCentre = new Vector3(0.8875f, 1f, 0f);
                colliderSize = new Vector3(0.225f, 2f, 0.12f);
                if (doorFrameColliders[1].center != colliderCentre || doorFrameColliders[1].size != colliderSize)
                {
                    Assert.Fail("(" + wallObj.id + " | " + wallObj.name + " | " + wallObj.prefab.name + ")'s second collider does not fit within the needed parameters! Those are; center: (0.8875f, 1f, 0f), size: (0.225f, 2f, 0.12f)");
                }


                // Get Door's Collider
                GameObject doorObj = obj.GetComponentInChildren<Door>().gameObject;
                BoxCollider doorCollider = doorObj.GetComponent<BoxCollider>();

                // The door collider is 0.545 wide and centred at 0.275, so it spans x 0.0025 to
                // 0.5475 in the door's own space. It is 1.25 high, from y 0.
                colliderCentre = new Vector3(0.275f, 0.625f, 0f);
                colliderSize = new Vector3(0.545f, 1.25f, 0.05f);
                if (doorCollider.center != colliderCentre || doorCollider.size != colliderSize)
                {
                    Assert.Fail("(" + wallObj.id + " | " + wallObj.name + " | " + wallObj.prefab.name + ")'s door collider does not fit within the needed parameters! Those are; center: (0.275f, 0.625f, 0f), size: (0.545f, 1.25f, 0.05f)");
                }
            }
        }
    }

    [UnityTest]
    public IEnumerator Walls_Have_A_Collider() //We ensure that walls have colliders.
    {
        Debug.Log(nameof(Walls_Have_A_Collider));
        yield return null;

        foreach (Furniture wallObj in GameManager.Game.Furniture["wall"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(wallObj.prefab);

            //Check if walls have a collider
            if (obj.GetComponent<Collider>() == null)
            {
                Assert.Fail("(" + wallObj.id + " | " + wallObj.name + " | " + wallObj.prefab.name + ") does not have a collider");
            }
        }
        Debug.Log("<b>Wall Collider Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Walls_Use_Correct_Shader()
    {
        Debug.Log(nameof(Walls_Use_Correct_Shader));
        yield return null;
        //We retrieve the dictionary of wall prefabs.
        foreach (Furniture wallObj in GameManager.Game.Furniture["wall"].Values)
        {
            //we make an instantiate out of the prefab.
            GameObject obj = Object.Instantiate(wallObj.prefab);
            Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in renderers)
            {
                // Walls accept five shaders, the widest list in this file, and every material on
                // every renderer below the root is checked.
                foreach (Material mat in renderer.materials)
                {
                    //Check if walls are using the correct shader
                    if (
                        mat.shader != Shader.Find("Shopkeeper/Surface/Structure") && 
                        mat.shader != Shader.Find("Shopkeeper/Surface/Structure Transparent") && 
                        mat.shader != Shader.Find("Shopkeeper/Surface/Items") && 
                        mat.shader != Shader.Find("Shopkeeper/Surface/Structure Outline") && 
                        mat.shader != Shader.Find("Shopkeeper/Surface/Structure Door"))
                    {
                        Assert.Fail(wallObj.name + " is not exclusively using Shader: 'Shopkeeper/Surface/Structure' or 'Shopkeeper/Surface/Items' or 'Shopkeeper/Surface/Structure Transparent or 'Shopkeeper/Surface/Structure Outline' or 'Shopkeeper/Surface/Structure Door'" +
                        "\r\nInstead, it has a " + mat.shader);
                    }
                }
            }
        }
        Debug.Log("<b>Correct Wall Shader Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Walls_Have_Meshes_Assigned_To_All_MeshFilters()
    {
        Debug.Log(nameof(Walls_Have_Meshes_Assigned_To_All_MeshFilters));
        yield return null;

        foreach (Furniture wallObj in GameManager.Game.Furniture["wall"].Values)
        {
            GameObject obj = Object.Instantiate(wallObj.prefab);

            MeshFilter[] meshFilters = obj.GetComponentsInChildren<MeshFilter>();
            foreach (MeshFilter mF in meshFilters)
            {
                if (mF.sharedMesh == null)
                {
                    Assert.Fail(wallObj.name + " is missing a mesh");
                }
            }
        }
        Debug.Log("<b>Wall Meshes Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Walls_Have_A_ShadowCaster()
    {
        Debug.Log(nameof(Walls_Have_A_ShadowCaster));
        yield return null;

        // Walls whose name, not id, contains "support" are skipped.
        foreach (Furniture wallObj in GameManager.Game.Furniture["wall"].Values)
        {
            // We ignore the support wall as it doesnt always need shadows.
            if (wallObj.name.Contains("support"))
                continue;
            GameObject obj = Object.Instantiate(wallObj.prefab);

            // GetComponentsInChildren includes the root itself. At least one object named exactly
            // "ShadowCaster" with a TwoSided MeshRenderer is required. An object with that name
            // but no MeshRenderer throws instead of failing cleanly.
            Transform[] objChildren = obj.GetComponentsInChildren<Transform>();
            bool hasShadowCaster = false;
            foreach (Transform child in objChildren)
            {
                //if name is ShadowCaster, shadowCasting needs to be set to two-sided
                if (child.name == "ShadowCaster" && child.GetComponent<MeshRenderer>().shadowCastingMode == UnityEngine.Rendering.ShadowCastingMode.TwoSided)
                {
                    hasShadowCaster = true;
                    continue;
                }
            }
            if (!hasShadowCaster)
            {
                Assert.Fail(wallObj.name + " contains no ShadowCaster");
            }
        }
        Debug.Log("<b>Wall ShadowCaster Test: Passed!</b>");
    }

    [Test]
    public void Floors_Are_Tagged_As_Floor()
    {
        Debug.Log(nameof(Floors_Are_Tagged_As_Floor));

        foreach (Furniture floorObj in GameManager.Game.Furniture["floor"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(floorObj.prefab);
            if (obj.tag != "Floor")
            {
                Assert.Fail("(" + floorObj.id + " | " + floorObj.name + " | " + floorObj.prefab.name + ") is not tagged as 'Floor'");
            }
        }
        Debug.Log("<b>Floor Tag Test: Passed!</b>");
    }

    [Test]
    public void Floors_Have_Layer_assigned()
    {
        Debug.Log(nameof(Floors_Have_Layer_assigned));

        foreach (Furniture floorObj in GameManager.Game.Furniture["floor"].Values)
        {
            GameObject obj = Object.Instantiate(floorObj.prefab);
            // The layer is checked by index, not by name as the wall layer test does, so
            // renumbering layers in the project settings changes what this accepts.
            if (obj.layer != 12)
            {
                Assert.Fail("(" + floorObj.id + " | " + floorObj.name + " | " + floorObj.prefab.name + ") does not have layer 'Floor' assigned");
            }
        }
        Debug.Log("<b>Floor layer Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Floors_Have_A_Collider() //We ensure that floors have colliders.
    {
        Debug.Log(nameof(Floors_Have_A_Collider));
        yield return null;

        foreach (Furniture floorObj in GameManager.Game.Furniture["floor"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(floorObj.prefab);

            // Grass is exempt from needing a collider.
            if (floorObj.id == "grass")
                continue;

            //Check if floors have a collider
            if (obj.GetComponent<Collider>() == null)
            {
                Assert.Fail("(" + floorObj.id + " | " + floorObj.name + " | " + floorObj.prefab.name + ") does not have a collider");
            }
        }
        Debug.Log("<b>Floor Collider Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Floors_Use_Correct_Shader()
    {
        Debug.Log(nameof(Floors_Use_Correct_Shader));
        yield return null;
        //We retrieve the dictionary of floor prefabs.
        foreach (Furniture floorObj in GameManager.Game.Furniture["floor"].Values)
        {
            //we make an instantiate out of the prefab.
            GameObject obj = Object.Instantiate(floorObj.prefab);
            Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in renderers)
            {
                // renderer.materials gives this renderer its own material copies; these keep their
                // shader, so the comparison holds. Floors allow only the Structure shader.
                foreach (Material mat in renderer.materials)
                {
                    //Check if floors are using the correct shader
                    if (mat.shader != Shader.Find("Shopkeeper/Surface/Structure"))
                    {
                        Assert.Fail(floorObj.name + " is not exclusively using Shader: Shopkeeper/Surface/Structure");
                    }
                }
            }
        }
        Debug.Log("<b>Correct Floor Shader Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Floors_Have_Meshes_Assigned_To_All_MeshFilters()
    {
        Debug.Log(nameof(Floors_Have_Meshes_Assigned_To_All_MeshFilters));
        yield return null;

        foreach (Furniture floorObj in GameManager.Game.Furniture["floor"].Values)
        {
            GameObject obj = Object.Instantiate(floorObj.prefab);

            MeshFilter[] meshFilters = obj.GetComponentsInChildren<MeshFilter>();
            foreach (MeshFilter mF in meshFilters)
            {
                if (mF.sharedMesh == null)
                {
                    Assert.Fail(floorObj.name + " is missing a mesh");
                }
            }
        }
        Debug.Log("<b>Floor Meshes Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator Entrances_Have_Meshes_Assigned_In_Average_Mesh_Normals()
    {
        Debug.Log(nameof(Entrances_Have_Meshes_Assigned_In_Average_Mesh_Normals));
        yield return null;

        foreach (Furniture wallObj in GameManager.Game.Furniture["wall"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(wallObj.prefab);

            //Only entrances are checked, other walls are skipped
            if (!wallObj.id.Contains("entrance"))
                continue;

            //Now we check its averagemesh normals
            AverageMeshNormals avgmn = obj.GetComponent<AverageMeshNormals>();
            // Entrances need an AverageMeshNormals on the root, and every meshSources slot must be
            // set. The renderer and cached colour tests below read the same entrances.
            foreach (MeshFilter mF in avgmn.meshSources)
            {
                if(mF == null)
                {
                    Assert.Fail("(" + wallObj.id + " | " + wallObj.name + " | " + wallObj.prefab.name + ") has a null where it shouldn't!");
                }
            }
        }
        Debug.Log("<b>MeshFilter in Average Mesh Normals script test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator All_Furniture_Have_Plausible_PreviewBounds()
    {
        Debug.Log(nameof(All_Furniture_Have_Plausible_PreviewBounds));
        yield return null;

        // Every category key is walked here, so walls and floors need a PreviewBounds as well.
        foreach (string furnitureType in GameManager.Game.Furniture.Keys) //Get each furniture type.
        {
            foreach (Furniture furnitureObj in GameManager.Game.Furniture[furnitureType].Values)// Get the array of Furniture per type.
            {
                //We make an object out of the prefab.
                GameObject obj = Object.Instantiate(furnitureObj.prefab);

                // Check for if the Preview bounds component is on the prefab.
                if (obj.GetComponent<PreviewBounds>() == null)
                {
                    Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") does not have the Preview Bounds component.'");
                }
                else
                    // If we know that it does, we check that its bounds are not left at the default values.
                    if (obj.GetComponent<PreviewBounds>().bounds == new Bounds())
                {
                        // new Bounds() has a zero centre and zero size; any other value passes,
                        // however small.
                        Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") Preview Bounds has default values. Set the bounds to encapsulate the prefab.'");
                }
            }
        }
        Debug.Log("<b>Preview Bounds Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator All_Furniture_Have_Transform_On_Zero()
    {
        Debug.Log(nameof(All_Furniture_Have_Transform_On_Zero));
        yield return null;

        foreach (string furnitureType in GameManager.Game.Furniture.Keys) //Get each furniture type.
        {
            foreach (Furniture furnitureObj in GameManager.Game.Furniture[furnitureType].Values)// Get the array of Furniture per type.
            {
                //We make an object out of the prefab.
                GameObject obj = Object.Instantiate(furnitureObj.prefab);

                // Check the furnitures Position and see if its the default Vector_3.Zero
                if (obj.GetComponent<Transform>().position != Vector3.zero)
                {
                    // Instantiate without a position keeps the prefab root's position, so this
                    // checks that the prefab itself sits at the origin. Rotation and scale are not
                    // checked.
                    Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") does not have the position transform on zero." +
                        "\r\nInstead, the position is set to this: " + obj.GetComponent<Transform>().position);
                }
            }
        }
        Debug.Log("<b>Transforms on Zero Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator All_Furniture_Have_Renderers_Assigned_On_Interactable()
    {
        Debug.Log(nameof(All_Furniture_Have_Renderers_Assigned_On_Interactable));
        yield return null;

        foreach(Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            // Get the interactable component and cycle through its renderers and run fails where necessary.
            Interactable interactableComponent = obj.GetComponent<Interactable>();
            // Each furniture prefab needs an Interactable on its root, and any null slot in its
            // renderers fails.
            foreach (Renderer renderer in interactableComponent.renderers)
            {
                if (renderer == null)
                {
                    Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") has a null where it shouldn't!");
                }
            }
        }

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["decoration"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            // Get the interactable component and cycle through its renderers and run fails where necessary.
            Interactable interactableComponent = obj.GetComponent<Interactable>();
            foreach (Renderer renderer in interactableComponent.renderers)
            {
                if (renderer == null)
                {
                    Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") has a null where it shouldn't!");
                }
            }
        }

        // Only entrances are checked among walls; the other walls are instantiated and then
        // skipped.
        foreach (Furniture wallObj in GameManager.Game.Furniture["wall"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(wallObj.prefab);

            //Only entrances are checked, other walls are skipped
            if (!wallObj.id.Contains("entrance"))
                continue;

            // Get the interactable component and cycle through its renderers and run fails where necessary.
            Interactable interactableComponent = obj.GetComponent<Interactable>();
            foreach (Renderer renderer in interactableComponent.renderers)
            {
                if (renderer == null)
                {
                    Assert.Fail("(" + wallObj.id + " | " + wallObj.name + " | " + wallObj.prefab.name + ") has a null where it shouldn't!");
                }
            }
        }
        Debug.Log("<b>Interactable Renderers Test: Passed!</b>");
    }

    [UnityTest]
    public IEnumerator All_Cached_Colors_For_Outlines_Have_Not_Changed()
    {
        Debug.Log(nameof(All_Cached_Colors_For_Outlines_Have_Not_Changed));
        yield return null;

        foreach (Furniture furnitureObj in GameManager.Game.Furniture["furniture"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            //Check if meshNormals and also the cached array lengths are the same.
            AverageMeshNormals meshNormals = obj.GetComponent<AverageMeshNormals>();
            // cached must hold one entry per mesh source, paired by index with meshSources.
            if (meshNormals.meshSources.Length != meshNormals.cached.Count)
            {
                // The log line comes first, so the console shows it just above the failure.
                Debug.Log("The above object needs to update its mesh normals!");
                Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") needs to update mesh normals!");
            }
            else
            {
                //if they are the same we do another check to see
                //if all the lengths of the two mesh sources (the mesh's vertices.Length and filter's colors.Length) are the same
                for (int i = 0; i < meshNormals.meshSources.Length; i++)
                {
                    // The cached colours must have one entry per vertex of the paired mesh; a
                    // 24-vertex mesh needs 24 colours. Reading .mesh gives the filter its own
                    // copy, with the same vertex count.
                    if (meshNormals.meshSources[i].mesh.vertices.Length != meshNormals.cached[i].colors.Length)
                    {
                        Debug.Log("The above object needs to update its mesh normals!");
                        Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") needs to update mesh normals!");
                    }
                }
            }
        }

        // Decorations need the same per-index match between mesh sources and cached colours.
        foreach (Furniture furnitureObj in GameManager.Game.Furniture["decoration"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(furnitureObj.prefab);

            //Check if meshNormals and also the cached array lengths are the same.
            AverageMeshNormals meshNormals = obj.GetComponent<AverageMeshNormals>();
            if (meshNormals.meshSources.Length != meshNormals.cached.Count)
            {
                Debug.Log("The above object needs to update its mesh normals!");
                Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") needs to update mesh normals!");
            }
            else
            {
                //if they are the same we do another check to see
                //if all the lengths of the two mesh sources (the mesh's vertices.Length and filter's colors.Length) are the same
                for (int i = 0; i < meshNormals.meshSources.Length; i++)
                {
                    if (meshNormals.meshSources[i].mesh.vertices.Length != meshNormals.cached[i].colors.Length)
                    {
                        Debug.Log("The above object needs to update its mesh normals!");
                        Assert.Fail("(" + furnitureObj.id + " | " + furnitureObj.name + " | " + furnitureObj.prefab.name + ") needs to update mesh normals!");
                    }
                }
            }
        }

        // Among walls, only entrances are held to the cached colour match.
        foreach (Furniture wallObj in GameManager.Game.Furniture["wall"].Values)
        {
            //We make an object out of the prefab.
            GameObject obj = Object.Instantiate(wallObj.prefab);

            //Only entrances are checked, other walls are skipped
            if (!wallObj.id.Contains("entrance"))
                continue;

            //Check if meshNormals and also the cached array lengths are the same.
            AverageMeshNormals meshNormals = obj.GetComponent<AverageMeshNormals>();
            if (meshNormals.meshSources.Length != meshNormals.cached.Count)
            {
                Debug.Log("The above object needs to update its mesh normals!");
                Assert.Fail("(" + wallObj.id + " | " + wallObj.name + " | " + wallObj.prefab.name + ") needs to update mesh normals!");
            }
            else
            {
                //if they are the same we do another check to see
                //if all the lengths of the two mesh sources (the mesh's vertices.Length and filter's colors.Length) are the same
                for (int i = 0; i < meshNormals.meshSources.Length; i++)
                {
                    if (meshNormals.meshSources[i].mesh.vertices.Length != meshNormals.cached[i].colors.Length)
                    {
                        Debug.Log("The above object needs to update its mesh normals!");
                        Assert.Fail("(" + wallObj.id + " | " + wallObj.name + " | " + wallObj.prefab.name + ") needs to update mesh normals!");
                    }
                }
            }
        }

        Debug.Log("<b>Cached Colors Test: Passed!</b>");
    }
}
