/*
 * Builds a level with Build, then steps the scene for ten seconds of game time. Before each
 * Engine.Step it writes every scripted axis value due on that frame into Input. On every tenth
 * step it prints the state of the player, hearts, message, camera and winning message, and while
 * the map's image is enabled it also draws the applied texture.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Plays the engine's part: loads one small level as a scene would and plays it with a scripted input.
GameObject level = Build.Level();
Build.Platform(level, 30, -0.5f, 80, 1);
Build.Platform(level, 24, 3, 6, 0.5f);
Build.Hazard(15, 0.25f, 1, 0.5f, true, 1);
Build.Hazard(44, 1, 1, 2, false, 2);
Message message = Build.Message();
message.displayTime = 2;
PlayerBehaviour player = Build.Player(0, 0, message);
Build.Upgrade(UpgradeBehaviour.UpgradeType.Glide, 5, 0.5f);
Build.Upgrade(UpgradeBehaviour.UpgradeType.AirJump, 24, 4);
GameObject winning = Build.WinningMessage();
// Collecting the dash upgrade shows the winning message.
Build.Upgrade(UpgradeBehaviour.UpgradeType.Dash, 40, 0.5f).upgradeCollectedEvent.AddListener(() => winning.SetActive(true));
HeartBehaviour[] hearts = Build.Hearts(3);
Map map = Build.Map(player.gameObject, level, new Vector2(10, 1), 80, 8);
CameraController camera = Build.Camera(player.mainCollider, 0, 1, 6, 4, 0.3f);
Rigidbody2D body = player.GetComponent<Rigidbody2D>();
RawImage image = map.GetComponent<RawImage>();

// From each time on, the axis is held at the value.
(float time, string axis, float value)[] script =
{
    (0.5f, "Dash", 1), (0.6f, "Dash", 0), (1.2f, "Horizontal", 1), (1.6f, "Jump", 1), (2.0f, "Jump", 0), (2.3f, "Jump", 1),
    (2.5f, "Jump", 0), (2.9f, "Glide", 1), (3.8f, "Glide", 0), (7.6f, "Horizontal", 0), (9f, "Map", 1), (9.2f, "Map", 0),
};
for (int frame = 0; frame * Time.deltaTime < 10; frame++)
{
    float time = frame * Time.deltaTime;
    // An entry fires only on the frame whose time lies within half a step of its own, so each
    // entry applies once. At 0.02 s a step, 0.5 s falls on frame 25.
    foreach (var input in script.Where(input => Math.Abs(input.time - time) < Time.deltaTime / 2))
    {
        Input.SetAxisRaw(input.axis, input.value);
    }
    Engine.Step();
    if (frame % 10 != 0)
    {
        continue;
    }
    string shown = string.Concat(hearts.Select(heart => heart.GetComponent<Image>().sprite == heart.heartFull ? "*" : "-"));
    Console.WriteLine($"{time,5:0.0}s player {player.transform.position} v {body.velocity} hp {player.hp} [{shown}] "
        + $"message '{message.text.text}' {message.text.color.a:0.00} camera {camera.transform.position} won {winning.activeSelf}");
    // Rows run from the top of the texture down, so the printed map shows its top row first. The
    // loop ends at once when the image is disabled.
    for (int y = image.texture.height - 1; y >= 0 && image.enabled; y--)
    {
        Console.WriteLine(string.Concat(Enumerable.Range(0, image.texture.width).Select(x => image.texture.GetShownPixel(x, y)).Select(
            pixel => pixel.Equals(map.platformColor) ? '#' : pixel.Equals(map.backgroundColor) ? '.' : pixel.Equals(map.unexploredColor) ? '~' : ' ')));
    }
}
