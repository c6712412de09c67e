/*
 * Checks BaseQuick's time text and camera bounds and BaseRandomer's draws, each test on a reset
 * Engine. The time cases are rows of seconds, three flags that force leading zero fields and one
 * for milliseconds. The camera case measures a camera other than the first one added, and the
 * randomer cases check the draw patterns over several rounds.
 */
using System.Linq;
using Base;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class HelperTests : EngineTest
    {
        /// <summary>
        /// 3725.5 s is 1 h, 2 min and 5.5 s, giving 01:02:05.500 with milliseconds; 90061 s is 1
        /// day, 1 h, 1 min and 1 s; 5.25 s without milliseconds drops the fraction and shows only
        /// 05; a negative time gets a leading minus.
        /// </summary>
        [Theory]
        [InlineData(5.25f, false, false, false, false, "05")]
        [InlineData(3725.5f, false, false, false, true, "01:02:05.500")]
        [InlineData(90061f, false, false, false, false, "01:01:01:01")]
        [InlineData(65f, false, true, false, false, "00:01:05")]
        [InlineData(5f, true, false, false, false, "00:00:00:05")]
        [InlineData(5f, false, false, true, false, "00:05")]
        [InlineData(-65f, false, false, false, false, "-01:05")]
        public void Seconds_become_a_time_text(float seconds, bool zeroDays, bool zeroHours, bool zeroMinutes, bool milliseconds, string expected)
        {
            Assert.Equal(expected, BaseQuick.SecondsToTimeString(seconds, zeroDays, zeroHours, zeroMinutes, milliseconds));
        }

        [Fact]
        public void Camera_world_size_is_measured_on_the_camera_passed_in()
        {
            // A main camera at the origin with the default size, which must not be the one
            // measured.
            Camera main = Add<Camera>("Main");
            main.orthographic = true;
            Camera other = Add<Camera>("Other", new Vector3(10f, 4f, -10f));
            other.orthographic = true;
            other.orthographicSize = 2f;
            other.pixelWidth = 800;
            other.pixelHeight = 400;

            // The other camera is 800 × 400, aspect 2, with size 2: height 2 × 2 = 4 and width 4 ×
            // 2 = 8, so around its centre (10, 4) it spans x 6 to 14 and y 2 to 6.
            Assert.Equal(new Vector2(8f, 4f), BaseQuick.GetCameraWorldSize(other));
            Assert.Equal(new Vector2(4f, 2f), BaseQuick.GetCameraWorldHalfSize(other));
            Assert.Equal(6f, BaseQuick.GetCameraWorldLeft(other));
            Assert.Equal(14f, BaseQuick.GetCameraWorldRight(other));
            Assert.Equal(2f, BaseQuick.GetCameraWorldBottom(other));
            Assert.Equal(6f, BaseQuick.GetCameraWorldTop(other));

            other.orthographic = false;
            // A perspective camera gives zero sizes.
            Assert.Equal(Vector2.zero, BaseQuick.GetCameraWorldSize(other));
            Assert.Equal(Vector2.zero, BaseQuick.GetCameraWorldHalfSize(other));
        }

        [Fact]
        public void Randomer_gives_each_division_once_a_round_or_in_order()
        {
            BaseRandomer randomer = new BaseRandomer(4);
            for (int round = 0; round < 3; round++)
            {
                // Four draws from four divisions, sorted, must be 0 to 3 once each, in each of
                // three rounds.
                int[] divisions = Enumerable.Range(0, 4).Select(i => randomer.GetRandomDivision()).OrderBy(d => d).ToArray();
                Assert.Equal(new[] { 0, 1, 2, 3 }, divisions);
            }
            int last = randomer.GetOrderedDivision();
            for (int i = 0; i < 6; i++)
            {
                int next = randomer.GetOrderedDivision();
                // Ordered draws step by one and wrap from 3 back to 0.
                Assert.Equal((last + 1) % 4, next);
                last = next;
            }
        }

        [Fact]
        public void Round_robin_never_repeats_a_division_in_a_row_across_rounds()
        {
            BaseRandomer randomer = new BaseRandomer(2);
            // With two divisions a new round could start with the division that ended the last
            // one; 100 draws check that no two in a row match.
            int last = randomer.GetRoundRobin();
            for (int i = 0; i < 100; i++)
            {
                int next = randomer.GetRoundRobin();
                Assert.NotEqual(last, next);
                last = next;
            }

            BaseRandomer single = new BaseRandomer(1);
            // With one division every draw is 0.
            Assert.Equal(0, single.GetRoundRobin());
            Assert.Equal(0, single.GetRoundRobin());
        }

        [Fact]
        public void Reset_starts_the_round_robin_afresh()
        {
            BaseRandomer randomer = new BaseRandomer(2);
            bool repeated = false;
            // After Reset the next draw may repeat the one before it; up to 60 tries must show
            // that happening at least once.
            for (int i = 0; i < 60 && !repeated; i++)
            {
                int last = randomer.GetRoundRobin();
                randomer.Reset();
                repeated = randomer.GetRoundRobin() == last;
                randomer.Reset();
            }
            Assert.True(repeated);
        }
    }
}
