// The host's part: builds a small first level from the project's classes, runs frames on the Unity stand-in
// (stubs/UnityEngine) with scripted input and prints what the project's classes did.
using System;
using Base;
using Game;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    /// <summary>
    /// Samples are seconds times 44100 at 44100 Hz, so the clip lasts the given seconds:
    /// Clip("jump", 0.5f) has 22050 samples and is 0.5 s long.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    static void Main()
    {
        // The three Game managers, with clips in the SoundManager's elements
        StateManager state = new GameObject("StateManager").AddComponent<StateManager>();
        SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        sound.levelMusic = new BaseAudioElement { audioClip = Clip("level", 120f), loop = true, volume = 0.8f };
        sound.jump = new BaseAudioElement { audioClip = Clip("jump", 0.5f), group = 1, priority = 1 };
        new GameObject("InputManager").AddComponent<InputManager>();

        // The ground, and a player above it with its mesh in a child
        new GameObject("Ground").AddComponent<BoxCollider>().size = new Vector3(20f, 1f, 1f);
        GameObject playerObject = new GameObject("Player");
        // The ground's box spans y from -0.5 to 0.5. The player's default unit box at y 1 spans
        // 0.5 to 1.5, so its bottom sits exactly on the ground's top, and boxes that only touch do
        // not overlap in Physics.CheckBox.
        playerObject.transform.position = new Vector3(2f, 1f, 0f);
        playerObject.AddComponent<BoxCollider>();
        GameObject mesh = new GameObject("Mesh");
        // The renderer sits on a child, so it is reached from the player only through
        // GetComponentInChildren, as BaseMonoBehaviour's alpha helpers do.
        mesh.transform.SetParent(playerObject.transform);
        mesh.AddComponent<MeshRenderer>();
        BasePlayer2D player = playerObject.AddComponent<BasePlayer2D>();

        // A camera following the player, and the level's scene logic
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        cameraObject.AddComponent<Camera>();
        BaseCamera2D camera2D = cameraObject.AddComponent<BaseCamera2D>();
        camera2D.followX = camera2D.followY = true;
        camera2D.players = new[] { player };
        new GameObject("SceneLogic").AddComponent<BaseSceneLogic>();

        Engine.Step(10, 0.1f);
        Console.WriteLine($"waiting: playing={player.playing}, camera at {cameraObject.transform.position}, size {camera2D.cam.orthographicSize:0.00}");

        // Space is set for one step and cleared before the next, so the key is held during exactly
        // one step of 0.1 s.
        Engine.SetKey(KeyCode.Space, true);
        Engine.Step(0.1f);
        Engine.SetKey(KeyCode.Space, false);
        Engine.Step(0.1f);
        Console.WriteLine($"Space: playing={player.playing}, dead={player.dead}, at {player.transform.position}, mesh shown={mesh.GetComponent<MeshRenderer>().enabled}");
        Console.WriteLine($"camera follows the player: at {cameraObject.transform.position}, size {camera2D.cam.orthographicSize:0.00}");

        // The source is fetched before PlayMusic, so the same reference is read after each run of
        // steps to show its clip, playing flag and volume.
        AudioSource music = sound.GetComponent<AudioSource>();
        sound.PlayMusic(sound.levelMusic);
        // The volume is read 0.3 s after PlayMusic and again at 1.3 s.
        Engine.Step(3, 0.1f);
        Console.WriteLine($"music fading in: '{music.clip.name}' playing={music.isPlaying}, volume {music.volume:0.00}");
        Engine.Step(10, 0.1f);
        Console.WriteLine($"music: volume {music.volume:0.00}, listener volume {AudioListener.volume:0.00}");

        sound.PlaySound(sound.jump);
        Console.WriteLine($"jump sound playing={sound.IsPlayingSound(sound.jump)}");
        // Six steps make the 0.6 s the message names, longer than the 0.5 s jump clip.
        Engine.Step(6, 0.1f);
        Console.WriteLine($"jump sound after 0.6 s playing={sound.IsPlayingSound(sound.jump)}");

        player.TakeDamage(150f);
        Console.WriteLine($"damage 150: health={player.health}, dead={player.dead}, lives={player.lives}, mesh shown={mesh.GetComponent<MeshRenderer>().enabled}");
        Engine.Step(12, 0.1f);
        Console.WriteLine($"after the dead cooldown: dead={player.dead}, health={player.health}, lives={player.lives}");

        state.Pause(true);
        Console.WriteLine($"paused: timeScale={Time.timeScale}");
        // Called after Pause(true), the toggle flips the paused state back, and the second
        // timeScale line shows the result.
        state.TogglePause();
        Console.WriteLine($"resumed: timeScale={Time.timeScale}");

        state.LoadScene("Level2", true, false, () => Console.WriteLine("Level2 loaded, activating"), 0.5f, 0.2f);
        Engine.Step(10, 0.1f);
        // player != null uses UnityEngine.Object's operator, so it is false for a destroyed player
        // as well as a null one; the manager checks compare each static instance with the object
        // made at the start.
        Console.WriteLine($"scene: {SceneManager.GetActiveScene().name}; player kept={player != null}; managers kept={StateManager.instance == state && SoundManager.instance == sound}; music playing={music.isPlaying}");
    }
}
