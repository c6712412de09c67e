/*
 * Exercises the player and the 2D camera. For the player it covers waiting for Space, taking
 * damage, spending lives, reviving, invulnerability and probing nearby colliders on each side. For
 * the camera it covers instant and timed zoom and movement, bounds, following live players, and
 * wheel, drag, pinch and press input. NewPlayer and NewCamera build the objects each test needs,
 * and two small subclasses expose state the assertions read.
 */
using Base;
using Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayerCameraTests : EngineTest
    {
        // Shows what the player's probes found, and gives it an invulnerability time
        class ProbedPlayer : BasePlayer
        {
            /// <summary>
            /// The six probe flags are joined in the order up, down, left, right, front, back, so
            /// one string comparison checks all sides at once.
            /// </summary>
            public string sides => $"{collidingUp} {collidingDown} {collidingLeft} {collidingRight} {collidingFront} {collidingBack}";
            /// <summary>
            /// Write-only, so a test can set the cooldown before play starts.
            /// </summary>
            public float invulnerableTime { set { invulnerableCooldown = value; } }
        }

        class PressListener : BaseInputListener
        {
            /// <summary>
            /// Stays null until Press runs, so a null value shows that no press reached this
            /// listener.
            /// </summary>
            public int? pressed;
            void Press(int button) { pressed = button; }
        }

        /// <summary>
        /// The collider, body and child mesh are all in place before the player component is added,
        /// and the caller gets the mesh so it can check visibility and alpha.
        /// </summary>
        ProbedPlayer NewPlayer(Vector3 position, out MeshRenderer mesh)
        {
            GameObject g = new GameObject("Player");
            g.transform.position = position;
            g.AddComponent<BoxCollider>();
            g.AddComponent<Rigidbody>();
            mesh = Add<MeshRenderer>("Mesh");
            mesh.transform.SetParent(g.transform);
            return g.AddComponent<ProbedPlayer>();
        }

        [Fact]
        public void Player_starts_on_Space_dies_and_revives_while_lives_remain()
        {
            ProbedPlayer player = NewPlayer(new Vector3(1f, 2f, 0f), out MeshRenderer mesh);
            BoxCollider box = player.GetComponent<BoxCollider>();
            Rigidbody body = player.GetComponent<Rigidbody>();
            // Before play starts the player is hidden, its collider is off and its body is
            // kinematic.
            Assert.False(box.enabled || mesh.enabled || !body.isKinematic);
            Engine.Step();
            Assert.False(player.playing);

            // The player is moved away before Space is pressed; starting play is expected to put
            // it back at (1, 2, 0), where it was created.
            player.transform.position = new Vector3(5f, 5f, 0f);
            Engine.SetKey(KeyCode.Space, true);
            Engine.Step();
            Assert.True(player.playing && !player.dead);
            Assert.Equal(new Vector3(1f, 2f, 0f), player.transform.position);
            Assert.True(box.enabled && mesh.enabled && !body.isKinematic);

            // With two lives, two 60-point hits take health from 100 to 40 and then below zero.
            // The first hit leaves the player alive, the second kills it and costs a life, and
            // after 1.2 seconds it is back with 100 health.
            player.lives = 2;
            Engine.Step();
            player.TakeDamage(60f);
            Assert.False(player.dead);
            player.TakeDamage(60f);
            Assert.True(player.dead);
            Assert.Equal(1, player.lives);
            Assert.False(box.enabled || mesh.enabled || !body.isKinematic);
            Engine.Step(12, 0.1f);
            Assert.False(player.dead);
            Assert.Equal(100f, player.health);

            Engine.Step();
            // With one life left, this death takes lives to 0, and the player is still dead 1.5
            // seconds later.
            player.Die();
            Engine.Step(15, 0.1f);
            Assert.True(player.dead);
            Assert.Equal(0, player.lives);
        }

        [Fact]
        public void An_invulnerable_player_does_not_die_and_shows_half_alpha_until_it_ends()
        {
            ProbedPlayer player = NewPlayer(Vector3.zero, out MeshRenderer mesh);
            // A 0.5 s cooldown: Die is ignored 0.1 s into play, the mesh shows alpha 0.5, and
            // after 0.6 s more the player is vulnerable again at full alpha.
            player.invulnerableTime = 0.5f;
            player.StartPlaying();
            Engine.Step(0.1f);
            player.Die();
            Assert.False(player.dead);
            Assert.Equal(0.5f, mesh.material.color.a);
            Engine.Step(6, 0.1f);
            Assert.False(player.invulnerable);
            Assert.Equal(1f, mesh.material.color.a);
        }

        [Fact]
        public void A_live_player_probes_its_sides()
        {
            ProbedPlayer player = NewPlayer(new Vector3(0.5f, 1.3f, 2f), out _);
            // With a unit box at y 1.3, the ground at y 0.3 is directly below and the wall at x
            // 1.5 is to the right. The box above sits on layer 3 and is expected not to count as
            // an up contact.
            Add<BoxCollider>("Ground", new Vector3(0.5f, 0.3f, 2f));
            Add<BoxCollider>("Wall", new Vector3(1.5f, 1.3f, 2f));
            Add<BoxCollider>("Other layer", new Vector3(0.5f, 2.3f, 2f)).gameObject.layer = 3;
            player.StartPlaying();
            Engine.Step();
            Assert.Equal("False True False True False False", player.sides);

            // Stretching the box to four units high brings the high wall, beside its upper left
            // part, within reach, and the left flag becomes true.
            player.GetComponent<BoxCollider>().size = new Vector3(1f, 4f, 1f);
            Add<BoxCollider>("High wall", new Vector3(-0.5f, 2.8f, 2f));
            // A capsule-shaped player at x 10 is expected to report the wall one unit to its left
            // and one unit up as a left contact.
            ProbedPlayer capsule = Add<CapsuleCollider>("Capsule", new Vector3(10f, 0f, 0f)).gameObject.AddComponent<ProbedPlayer>();
            Add<BoxCollider>("Capsule's high wall", new Vector3(9f, 1f, 0f));
            capsule.StartPlaying();
            Engine.Step();
            Assert.Equal("False False True True False False", player.sides);
            Assert.Equal("False False True False False False", capsule.sides);
        }

        BaseCamera2D NewCamera()
        {
            // The camera sits at z -10, looking toward the scene, which lies at z 0.
            BaseCamera2D camera2D = Add<Camera>("Camera", new Vector3(0f, 0f, -10f)).gameObject.AddComponent<BaseCamera2D>();
            camera2D.canZoom = camera2D.canMove = true;
            return camera2D;
        }

        [Fact]
        public void Camera_zooms_and_moves_at_once_or_over_a_time_only_when_allowed()
        {
            BaseCamera2D camera2D = NewCamera();
            Camera cam = camera2D.cam;
            Assert.True(cam.orthographic);
            // By default the view is 3.6 half-height. At 16:9 that is 6.4 half-width, so the
            // default position puts the view's lower-left corner at the origin.
            Assert.Equal(3.6f, cam.orthographicSize);
            Assert.Equal(new Vector3(6.4f, 3.6f, -10f), cam.transform.position);

            // A time of 0 applies the change at once; a time of 1 spreads it over a second, so the
            // size is only part of the way back after 0.5 s and fully restored at 3.6 after 1.1 s.
            camera2D.ZoomIn(2, 0);
            Assert.Equal(2.6f, cam.orthographicSize, 4);
            camera2D.ZoomOut(2, 1f);
            Engine.Step(5, 0.1f);
            Assert.InRange(cam.orthographicSize, 2.7f, 3.5f);
            Engine.Step(6, 0.1f);
            Assert.Equal(3.6f, cam.orthographicSize, 4);
            Assert.False(camera2D.IsZooming());

            camera2D.MoveCamera(new Vector2(1f, 2f), 0);
            Assert.Equal(new Vector3(1f, 2f, -10f), cam.transform.position);
            camera2D.MoveCamera(new Vector2(3f, 2f), 1f);
            Engine.Step(5, 0.1f);
            Assert.InRange(cam.transform.position.x, 1.5f, 2.5f);
            Engine.Step(6, 0.1f);
            Assert.Equal(3f, cam.transform.position.x);

            // With both permissions off, zoom and move calls leave the size and position
            // unchanged.
            camera2D.canZoom = camera2D.canMove = false;
            camera2D.ZoomCamera(1f, 0);
            camera2D.MoveCamera(Vector2.zero, 0);
            Assert.Equal(3.6f, cam.orthographicSize, 4);
            Assert.Equal(3f, cam.transform.position.x);
        }

        [Fact]
        public void Camera_keeps_within_its_zoom_x_and_y_bounds()
        {
            BaseCamera2D camera2D = NewCamera();
            camera2D.boundZoom = camera2D.boundX = camera2D.boundY = true;
            camera2D.zoomMin = 1f;
            camera2D.zoomMax = 2f;
            // A size of 5 is clamped to zoomMax 2. At size 2 the half-width is 2 × 16/9 ≈ 3.556,
            // so x stops where the left edge is at 0. The y position stops at 5.2, which puts the
            // top edge at 7.2.
            camera2D.ZoomCamera(5f, 0);
            Assert.Equal(2f, camera2D.cam.orthographicSize);
            camera2D.MoveCamera(new Vector2(-5f, 20f), 0);
            Assert.Equal(2f * 16f / 9f, camera2D.transform.position.x, 4);
            Assert.Equal(5.2f, camera2D.transform.position.y, 4);
            camera2D.ZoomCamera(0.5f, 0);
            Assert.Equal(1f, camera2D.cam.orthographicSize);
        }

        [Fact]
        public void Camera_follows_the_live_players_it_lists()
        {
            BaseCamera2D camera2D = NewCamera();
            BasePlayer2D near = Add<BasePlayer2D>("Near", Vector3.zero), far = Add<BasePlayer2D>("Far", new Vector3(4f, 2f, 0f));
            // The null entry shows that empty slots in the list are skipped while following.
            camera2D.players = new[] { near, far, null };
            camera2D.followX = camera2D.followY = true;
            near.playing = far.playing = true;
            near.dead = far.dead = false;
            Engine.Step();
            // With players at (0, 0) and (4, 2), the camera centres on their midpoint (2, 1) with
            // size 4. Once the far player is dead, only the near one counts, giving (0, 0) and
            // size 3.
            Assert.Equal(new Vector3(2f, 1f, -10f), camera2D.transform.position);
            Assert.Equal(4f, camera2D.cam.orthographicSize);

            far.dead = true;
            Engine.Step();
            Assert.Equal(new Vector3(0f, 0f, -10f), camera2D.transform.position);
            Assert.Equal(3f, camera2D.cam.orthographicSize);
        }

        [Fact]
        public void Camera_input_wheel_zooms_drag_moves_pinch_zooms_and_a_press_reaches_the_listener()
        {
            BaseCamera2D camera2D = NewCamera();
            camera2D.canWheel = camera2D.canDrag = camera2D.canPinch = camera2D.canPress = true;
            InputManager input = InputManager.instance;
            Camera cam = camera2D.cam;

            Engine.Scroll(1f);
            Engine.Step(2, 0.1f);
            // One scroll step lowers the size from 3.6 to 3.1 within 0.2 s.
            Assert.Equal(3.1f, cam.orthographicSize, 4);

            Engine.SetMousePosition(new Vector2(640f, 360f));
            Engine.SetMouseButton(0, true);
            Engine.Step();
            Engine.SetMousePosition(new Vector2(740f, 360f));
            Engine.Step();
            Engine.SetMouseButton(0, false);
            Engine.Step();
            // A 100-pixel drag to the right over the 640-pixel half-screen moves the camera left
            // by 100/640 of its half-width, 3.1 × 16/9 ≈ 5.51, which is about 0.86 units.
            Assert.Equal(6.4f - 100f / 640f * 3.1f * 16f / 9f, cam.transform.position.x, 4);

            Engine.SetTouches(new Touch { position = new Vector2(540f, 360f), phase = TouchPhase.Began }, new Touch { position = new Vector2(740f, 360f), phase = TouchPhase.Began, fingerId = 1 });
            Engine.Step();
            Engine.SetTouches(new Touch { position = new Vector2(440f, 360f), phase = TouchPhase.Moved }, new Touch { position = new Vector2(840f, 360f), phase = TouchPhase.Moved, fingerId = 1 });
            Engine.Step();
            Engine.SetTouches();
            // The two fingers spread from 200 to 400 pixels apart, and the size drops by 200/720 ×
            // 0.5 ≈ 0.139, where 720 is the screen height.
            Assert.Equal(3.1f - 200f / 720f * 0.5f, cam.orthographicSize, 4);

            // The target is placed at the camera's position, so a press at the screen centre lands
            // on it.
            PressListener target = Add<BoxCollider2D>("Target", cam.transform.position).gameObject.AddComponent<PressListener>();
            Engine.SetMousePosition(new Vector2(640f, 360f));
            Engine.SetMouseButton(1, true);
            Engine.Step();
            Engine.SetMouseButton(1, false);
            Engine.Step();
            Assert.Equal(-2, target.pressed);

            target.pressed = null;
            // With inputEnabled off, a click on the same spot must not reach Press.
            target.inputEnabled = false;
            Engine.SetMouseButton(0, true);
            Engine.Step();
            Engine.SetMouseButton(0, false);
            Engine.Step();
            Assert.Null(target.pressed);
        }

        [Fact]
        public void Camera_input_is_skipped_in_a_frame_where_the_ui_was_clicked()
        {
            BaseCamera2D camera2D = NewCamera();
            camera2D.canWheel = true;
            // The wheel is ignored for a frame in which the ui was clicked, and the flag is
            // expected to be cleared afterwards.
            InputManager.instance.uiClicked = true;
            Engine.Scroll(1f);
            Engine.Step(2, 0.1f);
            Assert.Equal(3.6f, camera2D.cam.orthographicSize);
            Assert.False(InputManager.instance.uiClicked);
        }
    }
}
