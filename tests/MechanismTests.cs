/*
 * Each case builds a few objects with Make, advances the engine a counted number of frames with
 * Engine.Step, and then checks positions, trigger flags or light intensities. Ranges are used
 * where a push or a tween may take one step more or less. The cases cover the bridge's push on the
 * CollideWalls layer, the AdjustableLight fade, and the key door's slide together with the moment
 * it reports as triggered.
 */
using UnityEngine;
using Xunit;

// The engine's mechanisms as the game's scripts use them: 2D physics and tweens.
public class MechanismTests : GameTest
{
    [Fact]
    public void TheBridgePushesCollideWallsObjectsOffAwayFromItsCentreLine()
    {
        var bridge = Make<BridgeEvent>();
        bridge.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(4, 2);
        bridge.alreadyHappened = true;
        var walker = Make<CircleCollider2D>("walker");
        // Only the walker is put on CollideWalls; other stays on its default layer, which is why
        // its y must still read -0.5 after the push.
        walker.gameObject.layer = LayerMask.NameToLayer("CollideWalls");
        walker.transform.position = new Vector3(0, 0.5f, 0);
        var other = Make<CircleCollider2D>("other");
        other.transform.position = new Vector3(0, -0.5f, 0);

        Engine.Step(6);   // 0.1 s: five or six fixed steps of 0.1 units
        // Starting from y 0.5, five or six pushes of 0.1 give 1.0 or 1.1, so the range allows
        // either count.
        Assert.InRange(walker.transform.position.y, 0.95f, 1.15f);
        Assert.Equal(-0.5f, other.transform.position.y);

        Engine.Step(60);
        // The upper bound shows that the push ended, since 60 more pushes of 0.1 would have
        // carried the walker to about 7.
        Assert.InRange(walker.transform.position.y, 1f, 1.6f);   // stops once it is off
    }

    [Fact]
    public void SetZeroFadesTheLightOutOverHalfASecondAndAnotherRateStopsTheFade()
    {
        var adjustable = Make<AdjustableLight>();
        var child = Make<Light>("light", adjustable.gameObject);
        child.intensity = 4f;
        child.gameObject.AddComponent<ParticleSystem>();
        Engine.Step();
        adjustable.SetPercentage(0.5f);
        // Half of the child's starting 4 gives 2 at once, with no step in between.
        Assert.Equal(2f, child.intensity);

        adjustable.SetPercentage(0f);
        Engine.Step(15);
        // At 60 steps a second, 15 steps is a quarter second, halfway through the half-second
        // fade, so the light sits strictly between its start and zero.
        Assert.InRange(child.intensity, 0.1f, 1.9f);
        Engine.Step(15);
        Assert.Equal(0f, child.intensity);

        adjustable.SetPercentage(1f);
        adjustable.SetZero();
        Engine.Step(6);
        // Setting a rate six steps into the new fade stops it, so after 30 steps the light is back
        // at the full 4 rather than at zero.
        adjustable.SetPercentage(1f);
        Engine.Step(30);
        Assert.Equal(4f, child.intensity);
    }

    [Fact]
    public void TheKeyDoorIsTriggeredOnlyWhenItsSlideEnds()
    {
        var parent = new GameObject("room");
        parent.transform.position = new Vector3(10, 0, 0);
        // The parent's 90° turn about y shows that the slide works in local space: localPosition.z
        // goes from 0 to 4 while x stays at 1.
        parent.transform.rotation = Quaternion.Euler(0, 90, 0);
        var door = Make<KeyDoorOpenEvent>("door", parent);
        door.transform.localPosition = new Vector3(1, 0, 0);
        door.triggers.Add(Make<TriggerObject>());
        Engine.Step();
        door.triggers[0].triggered = true;

        Engine.Step(170);
        // After 170 steps the slide is still short of 4, and the door has not reported triggered
        // yet.
        Assert.False(door.triggered);
        Assert.InRange(door.transform.localPosition.z, 3.5f, 3.9f);

        Engine.Step(15);
        Assert.True(door.triggered);
        Assert.False(door.gameObject.activeSelf);
        Assert.Equal(new Vector3(1, 0, 4), door.transform.localPosition);
    }
}
