/*
 * Drives whole matches through the Play helper and checks how players move, jump, attack, charge,
 * crash and spend soda. Each test starts from Play.Match, then feeds scripted input lines such as
 * "press keyboard a" or "wait 0.5" through Play.Lines. It reads the results back from components
 * fetched with Play.Of, from Play.Position, and from the text that a "show" line returns. The
 * tests run in sequence, so later assertions within a test depend on the state that earlier steps
 * left behind.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class PlayTests
{
    static float Soda(int index) => Play.Of<PlayerController>(index).SodaValue;

    /// <summary>
    /// Distance from the world origin, which the assertions treat as height above the planet's
    /// centre.
    /// </summary>
    static float Height(int index) => Play.Position(index).magnitude;

    [Fact]
    public void BothPlayersFallOntoThePlanetAndRestUprightApart()
    {
        Play.Match();
        for (int i = 0; i < 2; i++)
        {
            Assert.True(Play.Player(i).GetComponentInChildren<PhysicsCheck>().IsGround);
            Assert.Equal(10.5f, Height(i), 1);
            // Unity reports eulerAngles.z in [0, 360), so the register's angle is moved into that
            // range before comparing; for example -30 becomes (330 % 360) = 330.
            float upright = (Play.Of<Rigidbody2DRegister>(i).Angle + 360) % 360;
            Assert.Equal(upright, Play.Player(i).transform.eulerAngles.z, 1);
        }
        // Both players must come to rest at least about one unit apart rather than stacked on one
        // spot.
        Assert.True(Vector2.Distance(Play.Position(0), Play.Position(1)) >= 0.99f);
    }

    [Fact]
    public void WalkingFollowsTheSurfaceOnlyOnTheGroundAndNotWhileCharging()
    {
        Play.Match();
        Vector2 start = Play.Position(0);
        Play.Lines("press keyboard a", "wait 0.5");
        Assert.True(Play.Position(0).x < start.x - 2);
        Assert.Equal(10.5f, Height(0), 1);
        // A negative x scale marks the sprite as facing left after walking with a.
        Assert.Equal(-1, Play.Player(0).transform.localScale.x);
        var register = Play.Of<Rigidbody2DRegister>(0);
        // The register's separate VelocityX and VelocityY are expected to mirror the two
        // components of its Velocity vector.
        Assert.Equal(register.VelocityX, register.Velocity.x, 2);
        Assert.Equal(register.VelocityY, register.Velocity.y, 2);
        Play.Lines("release keyboard a", "wait 0.1");
        Vector2 stopped = Play.Position(0);
        Play.Lines("wait 0.5");
        // Half a second after release the position must not change at all, so walking leaves no
        // sliding.
        Assert.Equal(stopped, Play.Position(0));
        Play.Lines("press keyboard d", "wait 0.1");
        Assert.Equal(1, Play.Player(0).transform.localScale.x);
        Play.Lines("release keyboard d", "wait 0.1");

        stopped = Play.Position(0);
        // Holding g while pressing d must not move the player, so walking is blocked during a
        // charge.
        Play.Lines("press keyboard g", "press keyboard d", "wait 0.2", "release keyboard d", "release keyboard g", "wait 0.1");
        Assert.Equal(stopped, Play.Position(0));

        // Jump first, then hold d while airborne.
        Play.Lines("press keyboard w", "wait 0.1", "release keyboard w", "press keyboard d", "wait 0.2");
        Assert.True(Height(0) > 11);
        // Equal x / distance ratios before and after mean the angle around the centre is
        // unchanged, so d did not carry the player along the surface while in the air.
        Assert.Equal(stopped.x / stopped.magnitude, Play.Position(0).x / Height(0), 2);
    }

    [Fact]
    public void JumpingLiftsOnceAndLandsWithItsEffects()
    {
        Play.Match();
        Vector2 start = Play.Position(0);
        // The returned text is the output of the "show" line, which holds the played effects,
        // including their positions.
        string played = Play.Lines("press keyboard w", "wait 0.05", "release keyboard w", "wait 0.2", "show");
        Assert.True(Height(0) > 11.5f);
        Assert.Contains($"Jump1 play at {start}", played);
        float rising = Play.Of<Rigidbody2D>(0).linearVelocity.y;
        // A second press while still in the air must not replay the jump effect, and the upward
        // speed must keep falling, so there is no double jump.
        played = Play.Lines("press keyboard w", "wait 0.02", "release keyboard w", "show");
        Assert.DoesNotContain("Jump1 play", played);
        Assert.True(Play.Of<Rigidbody2D>(0).linearVelocity.y < rising);

        played = Play.Lines("wait 1.8", "show");
        Assert.True(Play.Player(0).GetComponentInChildren<PhysicsCheck>().IsGround);
        Assert.Contains($"Land1 play at {Play.Position(0)}", played);
        // After landing, the output is expected to contain these exact effect fragments.
        Assert.Contains("Jump1 (0.00, 0.00) Jump2", played);
        Assert.Contains("Land1 (0.00, 0.00) Land2", Play.Lines("wait 0.5", "show"));
    }

    [Fact]
    public void AnAttackCostsSodaAndHurtsTheOtherPlayerOnceWhileInvulnerable()
    {
        Play.Match();
        // Keeps l held across the hit, and the assertions below expect player 2's charge to be off
        // once the hit lands.
        Play.Lines("press keyboard l", "wait 0.1");
        float attacker = Soda(0), target = Soda(1), targetX = Play.Position(1).x;
        string played = Play.Lines("press keyboard f", "wait 0.05", "release keyboard f", "show");
        // One attack costs the attacker 10 soda and the target 15; the comparisons use zero
        // decimal places, which tolerates refill during the wait.
        Assert.Equal(attacker - 10, Soda(0), 0);
        Assert.Equal(target - 15, Soda(1), 0);
        Assert.Contains("sound attack", played);
        Assert.Contains("GetHurt play at (0.00, 10.49)", played);
        // Single fails on zero or several matches, so exactly one output line may mention both
        // invulnerable and flying, and it must be player 2's.
        Assert.Contains("player 2 (KeyboardRight)", played.Split('\n').Single(line => line.Contains("invulnerable") && line.Contains("flying")));
        Assert.False(Play.Of<PlayerCharge>(1).IsCharging);
        Play.Lines("wait 0.1");
        Assert.True(Play.Position(1).x > targetX + 0.5f);

        target = Soda(1);
        // A second attack lands during the target's invulnerability, so the target's soda must
        // stay the same.
        Play.Lines("release keyboard l", "press keyboard f", "wait 0.05", "release keyboard f");
        Assert.Equal(target, Soda(1), 0);

        Play.Lines("wait 1.5", "show");
        // Leaves the attacker with exactly 5 soda, below the 10 that an attack costs above, so the
        // next attack must neither play its sound nor spend soda.
        Play.Of<PlayerController>(0).TryReduceSodaValue(Soda(0) - 5);
        played = Play.Lines("press keyboard f", "wait 0.05", "release keyboard f", "show");
        Assert.DoesNotContain("sound attack", played);
        Assert.Equal(5, Soda(0), 0);
    }

    [Fact]
    public void AChargeRisesThroughItsLevelsAndLaunchesAwayFromTheAim()
    {
        Play.Match();
        var charge = Play.Of<PlayerCharge>(0);
        float soda = Soda(0);
        // For example, a starting soda of 50 gives an expected bar of (50 - 0.26 * 20 - 10) / 100
        // = 0.348, which prints with F2 as "0.35".
        string screen = Play.Lines("press keyboard g", "wait 0.25", "show");
        Assert.True(Play.Player(0).transform.GetChild(4).gameObject.activeSelf);
        Assert.Contains($"charge bar {(soda - 0.26f * 20 - 10) / 100:F2} level 0", screen);
        Assert.Contains("sound charge", screen);
        // The level checks fall at about 0.35 s, 1.05 s and 1.75 s of holding g, so level 1, level
        // 2 and level 3 each need longer holds.
        Play.Lines("wait 0.1");
        Assert.Equal(1, charge.ChargeLevel);
        Play.Lines("wait 0.7");
        Assert.Equal(2, charge.ChargeLevel);
        Play.Lines("press keyboard s", "wait 0.7");
        Assert.Equal(3, charge.ChargeLevel);
        // Holding s during a charge turns the player to 180 degrees, facing straight down.
        Assert.Equal(180, Play.Player(0).transform.eulerAngles.z, 0);
        Play.Lines("wait 1");
        // The charge timer stays at 2 even though g has now been held for about 2.75 s.
        Assert.Equal(2, charge.ChargeTimer, 1);

        screen = Play.Lines("release keyboard s", "release keyboard g", "wait 0.1", "show");
        // A released full charge costs 50 soda and launches upward faster than 20 units per
        // second.
        Assert.Equal(soda - 50, Soda(0), 0);
        Assert.Contains("particles Bubbles, sound launch", screen);
        Assert.True(Play.Of<Rigidbody2D>(0).linearVelocity.y > 20);
        Assert.False(Play.Player(0).transform.GetChild(4).gameObject.activeSelf);

        Play.Match();
        soda = Soda(0);
        // Releasing after only 0.2 s, before level 1, must cost nothing and must not launch.
        screen = Play.Lines("press keyboard g", "wait 0.2", "release keyboard g", "wait 0.02", "show");
        Assert.Equal(soda, Soda(0), 0);
        Assert.DoesNotContain("launch", screen);
        Assert.False(Play.Of<Character>(0).IsFlying);
    }

    [Fact]
    public void ALaunchedPlayerCrashingHurtsByTheImpactAndStops()
    {
        Play.Match();
        // Steps player 2 to the right, then charges player 0 aimed with a so that the launch hits
        // player 2.
        Play.Lines("press keyboard rightArrow", "wait 0.25", "release keyboard rightArrow", "press keyboard g", "wait 0.5", "press keyboard a", "wait 0.2");
        float target = Soda(1);
        Play.Lines("release keyboard g", "release keyboard a", "wait 0.2");
        var poop = Play.Of<PlayerPoop>(0);
        // The crash damage must exceed the base value B, so part of it comes from the impact.
        Assert.True(poop.Damage > GlobalSettings.SO.playerPoopSodaDamage_B);
        // The upper bound of the range allows about one unit of refill during the 0.2 s wait.
        Assert.InRange(Soda(1), target - poop.Damage, target - poop.Damage + 1.01f);
        Assert.True(Play.Of<Character>(1).Invulnerable);
        Assert.True(Play.Of<Rigidbody2D>(1).linearVelocity.x > 3);
        Assert.True(Play.Of<Rigidbody2D>(0).linearVelocity.magnitude < 1);

        // After the invulnerability has long passed and the launched player is walking again, the
        // target must stop losing soda, so the crash hurts only once.
        Play.Lines("wait 3", "press keyboard d", "wait 2");
        target = Soda(1);
        Play.Lines("wait 0.2");
        Assert.True(Soda(1) >= target);
    }

    [Fact]
    public void SodaRefillsToTheMaximumExceptWhileCharging()
    {
        Play.Match();
        float soda = Soda(0);
        Play.Lines("wait 1");
        // One second refills the amount of playerSodaAutoRecoverSpeed.
        Assert.Equal(soda + GlobalSettings.SO.playerSodaAutoRecoverSpeed, Soda(0), 1);
        // While g is held, soda stays at that value for 1 s and for 10 s more, so refilling pauses
        // during a charge.
        Play.Lines("press keyboard g", "wait 1");
        Assert.Equal(soda + GlobalSettings.SO.playerSodaAutoRecoverSpeed, Soda(0), 1);
        Play.Lines("wait 10");
        Assert.Equal(soda + GlobalSettings.SO.playerSodaAutoRecoverSpeed, Soda(0), 1);
        // Player 2 is already full, and UI slider 1 must show the same value.
        Assert.Equal(GlobalSettings.SO.playerSodaValueMax, Soda(1));
        Assert.Equal(Soda(1), Object.FindAnyObjectByType<UIControl>().sodaSliders[1].slider.value);
    }

    [Fact]
    public void SodaClampsAndKnockbackRunsAlongTheSurfaceAwayFromTheAttacker()
    {
        Play.Match();
        var controller = Play.Of<PlayerController>(0);
        // Soda clamps at 0 and at 100 no matter how far out of range the requested change is.
        controller.TryReduceSodaValue(1000);
        Assert.Equal(0, controller.SodaValue);
        controller.TryAddSodaValue(1000);
        Assert.Equal(100, controller.SodaValue);
        controller.TryReduceSodaValue(80);
        // With 20 soda left, one second of holding g is expected to leave ChargeTimer at only 0.5.
        Play.Lines("press keyboard g", "wait 1");
        Assert.Equal(0.5f, Play.Of<PlayerCharge>(0).ChargeTimer, 1);
        Play.Lines("release keyboard g");

        var attack = Play.Of<PlayerAttack>(1);
        // The direction depends on the angle and the facing sign: an angle of 0 with facing -1
        // gives (-1, 0), and an angle of 90 with facing 1 gives (0, 1).
        Assert.Equal(new Vector2(-1, 0), attack.GetAttackForceDirection(0, -1));
        Assert.Equal(new Vector2(0, 1), attack.GetAttackForceDirection(90, 1));

        Play.Match();
        float x = Play.Position(0).x;
        // Player 2 turns left toward player 0 and attacks with k; the hit must push player 0 left
        // by more than half a unit and leave it flying.
        Play.Lines("press keyboard leftArrow", "wait 0.05", "release keyboard leftArrow", "press keyboard k", "wait 0.05", "release keyboard k", "wait 0.2");
        Assert.True(Play.Position(0).x < x - 0.5f);
        Assert.True(Play.Of<Character>(0).IsFlying);
    }
}
