/*
 * Creates in code the scene objects that the example and the tests play with, as loading a scene
 * would: each GameObject joins the scene when it is constructed, scripts are attached with
 * AddComponent, and the fields an inspector would hold are set by hand. Box, a named object
 * centred at (x, y) with a box collider, is the base for platforms, hazards, the player, upgrades
 * and the camera. Platforms take the layer of the object Level makes and hang under it. Each
 * method returns the object or script that its caller goes on to read or wire, as Program does
 * with the dash upgrade's event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Does what the engine does when it loads a scene: creates the objects, attaches the scripts and
/// sets their inspector fields.
/// </summary>
public static class Build
{
    /// <summary>
    /// The collider has no offset, so the box spans x ± width/2 and y ± height/2. A trigger box
    /// only reports contact, while a solid box without a body also blocks moving bodies.
    /// </summary>
    public static GameObject Box(string name, float x, float y, float width, float height, bool trigger = false)
    {
        GameObject box = new GameObject(name);
        box.transform.position = new Vector3(x, y, 0);
        BoxCollider2D collider = box.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(width, height);
        collider.isTrigger = trigger;
        return box;
    }

    public static GameObject Level() => new GameObject("Level") { layer = LayerMask.NameToLayer("Level") };

    public static GameObject Platform(GameObject level, float x, float y, float width, float height)
    {
        GameObject platform = Box("Platform", x, y, width, height);
        platform.layer = level.layer;
        // Hanging the platform under the level object puts it among that object's children, so a
        // search from the level reaches its collider.
        platform.transform.parent = level.transform;
        return platform;
    }

    public static Message Message()
    {
        GameObject box = new GameObject("Message");
        Message message = box.AddComponent<Message>();
        message.text = box.AddComponent<Text>();
        message.panel = new GameObject("Panel");
        message.panelImage = message.panel.AddComponent<Image>();
        // There is one text per upgrade type, in enum order, so (int)type indexes the matching
        // entry, as the upgrade test checks.
        message.upgradeMessages = new List<string>(Enum.GetNames(typeof(UpgradeBehaviour.UpgradeType)));
        return message;
    }

    /// <summary>A player standing with its feet at (x, y), on its main box and a trigger box for the feet.</summary>
    public static PlayerBehaviour Player(float x, float y, Message message)
    {
        // The 1-unit box is centred half a unit up, so its bottom is at y. For y = 0 the centre is
        // at 0.5, and the player rests on a floor whose top is at 0.
        GameObject box = Box("Player", x, y + 0.5f, 1, 1);
        box.tag = "Player";
        BoxCollider2D feet = box.AddComponent<BoxCollider2D>();
        feet.isTrigger = true;
        feet.size = new Vector2(0.8f, 0.2f);
        // The trigger is 0.8 by 0.2 and centred 0.55 below the middle, so it reaches 0.15 below
        // the main box and stays 0.1 inside each side.
        feet.offset = new Vector2(0, -0.55f);
        box.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        box.AddComponent<ConstantForce2D>();
        box.AddComponent<Animator>();
        PlayerBehaviour player = box.AddComponent<PlayerBehaviour>();
        // GetComponent returns the first Collider2D added, which is the main box from Box, not the
        // feet.
        player.mainCollider = box.GetComponent<Collider2D>();
        player.feetCollider = feet;
        player.sendMessageTo = message;
        // The spawn point is its own object, not a child, so it keeps the starting position while
        // the player moves.
        player.spawnPosition = new GameObject("Spawn").transform;
        player.spawnPosition.position = box.transform.position;
        player.movementMultiplier = 200;
        player.gravity = 20;
        player.jumpMultiplier = 500;
        player.dashSpeed = 10;
        player.dashBuildUp = 0.05f;
        player.knockbackSpeed = 5;
        return player;
    }

    public static DmgSource Hazard(float x, float y, float width, float height, bool trigger, int dmg)
    {
        DmgSource hazard = Box("Hazard", x, y, width, height, trigger).AddComponent<DmgSource>();
        hazard.dmg = dmg;
        return hazard;
    }

    public static UpgradeBehaviour Upgrade(UpgradeBehaviour.UpgradeType type, float x, float y)
    {
        GameObject box = Box(type.ToString(), x, y, 1, 1, true);
        UpgradeBehaviour upgrade = box.AddComponent<UpgradeBehaviour>();
        upgrade.type = type;
        upgrade.upgradeCollectedEvent = new UnityEvent();
        ParticleSystem particles = box.AddComponent<ParticleSystem>();
        // This is set before SetParticles, which keeps at most maxParticles entries of the buffer.
        particles.main.maxParticles = 8;
        ParticleSystem.Particle[] ring = new ParticleSystem.Particle[8];
        for (int i = 0; i < ring.Length; i++)
        {
            // Eight points lie on a unit circle, 45 degrees apart: i = 2 gives (cos 90°, sin 90°)
            // = (0, 1).
            ring[i].position = new Vector3((float)Math.Cos(i * Math.PI / 4), (float)Math.Sin(i * Math.PI / 4), 0);
            ring[i].remainingLifetime = 1.5f;
        }
        particles.SetParticles(ring, ring.Length);
        box.AddComponent<UpgradeParticles>();
        return upgrade;
    }

    /// <summary>Hearts as siblings under one parent, each knowing its number by its place.</summary>
    public static HeartBehaviour[] Hearts(int count)
    {
        Transform parent = new GameObject("Hearts").transform;
        // Every heart shares these two sprite instances, so comparing a heart's sprite with
        // heartFull by reference tells full from empty, as Program and the tests do.
        Sprite heartFull = new Sprite(), heartEmpty = new Sprite();
        HeartBehaviour[] hearts = new HeartBehaviour[count];
        for (int i = 0; i < count; i++)
        {
            GameObject heart = new GameObject("Heart");
            // Parenting in loop order makes heart i the i-th child of the Hearts object.
            heart.transform.parent = parent;
            heart.AddComponent<Image>().sprite = heartFull;
            hearts[i] = heart.AddComponent<HeartBehaviour>();
            hearts[i].heartFull = heartFull;
            hearts[i].heartEmpty = heartEmpty;
        }
        return hearts;
    }

    public static Map Map(GameObject player, GameObject level, Vector2 mapOrigin, int mapWidth, int mapHeight)
    {
        GameObject box = new GameObject("Map");
        box.AddComponent<RawImage>();
        Map map = box.AddComponent<Map>();
        map.player = player;
        map.level = level;
        map.mapOrigin = mapOrigin;
        map.mapWidth = mapWidth;
        map.mapHeight = mapHeight;
        return map;
    }

    public static CameraController Camera(Collider2D playerCollider, float x, float y, float width, float height, float camSpeed)
    {
        GameObject box = Box("Camera", x, y, width, height, true);
        CameraController camera = box.AddComponent<CameraController>();
        camera.cameraCollider = box.GetComponent<Collider2D>();
        camera.playerCollider = playerCollider;
        camera.camSpeed = camSpeed;
        return camera;
    }

    /// <summary>Inactive until something activates it.</summary>
    public static GameObject WinningMessage()
    {
        GameObject box = new GameObject("WinningMessage");
        box.AddComponent<Text>().text = "You won!";
        box.AddComponent<WinningMessage>();
        box.SetActive(false);
        return box;
    }
}
