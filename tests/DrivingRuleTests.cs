// Rules of the AI's driving, the chase camera, flight and the level objects (jobs 8 to 11), in the start's city.
using UnityEngine;
using Xunit;

public class DrivingRuleTests : GameTest
{
	[Fact]
	public void AnAICarWithoutAGpsHandlerRepaths_AndAfterAReverseAimsAtItsTargetAgain()
	{
		JobTests2.Play();
		Host.Click("global_select");
		Host.Click("vs0"); // a delivery: the AI cars aim at the pickup through overrideTarget
		AIHandler driver = MissionManager.currentMission.getFirstAICar().GetComponent<AIHandler>();
		driver.NavGPS = null; // a vehicle set up without one
		string log = Logged(() =>
		{
			Host.Click("btn_play");
			Host.Wait(1);
			driver._reverseTime = -0.99f; // its reverse ends on the next step
			Host.Wait(0.5f);
		});
		Assert.DoesNotContain("Error", log);
		Assert.Equal(driver.overrideTarget.transform.position, driver.StoredDestination);
	}

	[Fact]
	public void TheCameraShakesWhenNoShakeRuns_FacesTheVehicleThroughAPortal_AndKeepsItsHeights()
	{
		JobTests2.Play();
		CamSmoothFollow follow = CamSmoothFollow.self;
		CamSmoothFollow.shake(1f, 10f, true);
		Host.Wait(0.1f);
		float roll = follow.transform.eulerAngles.z;
		Assert.True(roll > 1 && roll < 359, "no shake");

		Host.Wait(1);
		Host.Move(40, 0, 0); // the camera is left to one side
		CamSmoothFollow.portalUpdate = true;
		while (CamSmoothFollow.portalUpdate) Engine.Frame();
		Vector3 toVehicle = (Host.Vehicle.transform.position + Vector3.up * follow.m_camLookheight - follow.transform.position).normalized;
		Assert.True(Vector3.Dot(follow.transform.forward, toVehicle) > 0.999f, "facing " + follow.transform.forward);

		follow.m_camAdditionalHeight = 1;
		for (int i = 0; i < 2; i++)
		{
			BikeControl.Instance.sendToCamera();
			Host.Wait(0.1f);
		}
		Assert.Equal(1.4444f + 1, follow.m_camChaseHeight, 3);
	}

	[Fact]
	public void AFlyingVehicleKeepsLiftAtItsOwnSpeedAndJumpCutsTheEngine()
	{
		JobTests2.Play();
		foreach (string button in new[] { "global_garage", "btn_prev", "btn_playcar" }) Host.Click(button); // the hover car
		Host.Wait(0.5f);
		Motorcycle_Controller car = Host.Vehicle;
		car.transform.position = new Vector3(0, 20, 0);
		car.rigidbody.velocity = car.transform.forward * 10;
		Host.Wait(0.1f);
		Assert.Equal(1f, car.currentPitchPercent);
		Assert.True(car.engineTargetPercent > 0.5f);
		Host.Axis("Jump", 1);
		Host.Wait(0.1f);
		Assert.True(car.engineTargetValue < 0.5f);
	}

	[Fact]
	public void ARestoredAlwaysEnabledFenceBlocksAgain()
	{
		JobTests2.Play();
		GameObject fence = GameObject.Find("fence_1");
		fence.GetComponent<FenceCollider>().m_alwaysEnabled = true;
		Host.Hit("fence_1");
		CObjectManager.RestoreStuff();
		Host.Frame();
		Assert.False(fence.collider.isTrigger);
	}
}
