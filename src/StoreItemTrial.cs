/*
 * Store item with a timed trial: buying it starts a countdown of trialPeriod seconds of Time.time.
 * Update raises onTrialComplete once when the countdown reaches zero, and Reset clears the trial
 * so it can start again.
 */
using UnityEngine;

public class StoreItemTrial : StoreItem
{
	public float trialPeriod;

	private bool activatedTrial;
	private bool trialComplete;

	private float trialActivateTime;

	public StoreItemTrial()
	{
		if (this.isBought)
		{
			this.trialComplete = true;
		}
	}

	public delegate void SimpleEventDelegate();
	public event SimpleEventDelegate onTrialComplete;

	public void ActivateTrial()
	{
		Debug.Log("StoreItem > activated trial period");

		this.activatedTrial = true;
		this.trialActivateTime = Time.time;
	}

	public override void Purchase()
	{
		base.Purchase();

		this.ActivateTrial();
	}

	public float trialTimeLeft
	{
		get
		{
			if (this.trialComplete)
			{
				return 0f;
			}

			if (this.activatedTrial)
			{
				// Example: trialPeriod 60 activated at 10 s leaves 30 at 40 s and stays at 0 from
				// 70 s on.
				return Mathf.Max(0f, this.trialPeriod - (Time.time - this.trialActivateTime));
			}

			// Before activation the full period is reported.
			return this.trialPeriod;
		}
	}

	public void Update()
	{
		if (this.activatedTrial && !this.trialComplete && this.trialTimeLeft <= 0f)
		{
			this.CompleteTrial();
		}
	}

	private void CompleteTrial()
	{
		this.trialComplete = true;

		if (this.onTrialComplete != null)
		{
			this.onTrialComplete();
		}
	}

	public override void Reset()
	{
		base.Reset();

		this.activatedTrial = false;
		this.trialComplete = false;
		this.trialActivateTime = 0f;
	}
}
