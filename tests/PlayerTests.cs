/*
 * Checks the first-person controller in the loaded scene: walking and settling at standing height,
 * input blocked by mode or a free cursor, mantling onto a ledge, jumping, and holding the player
 * to a ground body with a hinge joint.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
    [Fact]
    public void WalkingForwardMovesThePlayerAndItComesToRestAtStandingHeight()
    {
        // Forty still waits at the end let the body come to rest before its height and speed are
        // read.
        Run("wait 30", "Vertical=1", "wait 10", "Vertical=0", "wait 40");
        var player = Get<Transform>("Player");
        Assert.InRange(player.position.z, -1f, 8f);
        Assert.InRange(player.position.y, 0.85f, 0.95f);
        Assert.InRange(Get<Rigidbody>("Player").velocity.magnitude, 0f, 0.1f);
    }

    [Fact]
    public void NoInputReachesThePlayerWithTheCursorFreeOrInAModeThatSendsNone()
    {
        var controller = Get<FirstPersonController>("Player");
        Run("wait 2", "Vertical=1 Mouse_X=2");
        Assert.Equal(1f, controller.movementInput.y);
        // Construction mode blocks both inputs and stops time.
        GameManager.EnterMode(GameMode.Construction);
        Run("wait 1");
        Assert.Equal(Vector3.zero, controller.movementInput);
        Assert.Equal(Vector2.zero, controller.mouseInput);
        Assert.Equal(0f, Time.timeScale);
        GameManager.EnterMode(GameMode.FirstPerson);
        // Back in first person, a free cursor alone still keeps movement at zero.
        Cursor.lockState = CursorLockMode.None;
        Run("wait 1");
        Assert.Equal(Vector3.zero, controller.movementInput);
    }

    [Fact]
    public void JumpFacingTheLedgeMantlesOntoItInsteadOfJumping()
    {
        // Mouse_X=-90 turns the player to face the ledge, so Jump starts a mantle and the hand
        // hides its tool.
        Run("wait 20", "Mouse_X=-90", "Mouse_X=0", "wait 2", "Jump", "-Jump");
        var controller = Get<FirstPersonController>("Player");
        Assert.True(controller.mantling);
        Assert.True(Get<ShakyHand>("Shaky Hand").hideHandheld);
        // A third of the way round the climb the body keeps up with the lever's end, half a metre up.
        Run("wait 5");
        Assert.InRange(Get<Transform>("Player").position.y, 1.35f, 1.75f);
        Run("wait 35");
        Assert.False(controller.mantling);
        Assert.InRange(Get<Transform>("Player").position.y, 2.05f, 2.15f);
    }

    [Fact]
    public void JumpOnOpenGroundLiftsThePlayerAndItSettlesBack()
    {
        Run("wait 20", "Jump", "-Jump");
        Assert.True(Get<Rigidbody>("Player").velocity.y > 2f);
        Run("wait 30");
        Assert.InRange(Get<Transform>("Player").position.y, 0.85f, 0.95f);
    }

    [Fact]
    public void FixButtonHoldsThePlayerToTheGroundBodyAndUnfixFreesIt()
    {
        // The turn and pitch aim the pointer at the fix button, and the click adds a HingeJoint to
        // the player.
        Run("wait 20", "Mouse_X=73.3 Mouse_Y=5.4", "Mouse_X=0 Mouse_Y=0", "Fire1", "-Fire1", "wait 10");
        var controller = Get<FirstPersonController>("Player");
        Assert.True(controller.isFixedToSomething);
        Assert.NotNull(Get<HingeJoint>("Player"));
        Assert.InRange(Get<Transform>("Player").position.y, 0.85f, 0.95f);
        controller.UnfixFromGround();
        Run("wait 1");
        Assert.False(controller.isFixedToSomething);
        Assert.Null(Get<HingeJoint>("Player"));
    }
}
