/*
 * Runs a reward wheel. Start fills the slot labels and builds a weighted picker from parallel
 * arrays. Spin picks a slot and a stopping angle. Update then turns the wheel, flicks the handle
 * every 45 degrees and slows down over the last turn. At the stop it raises OnSpinFinished with
 * the chosen reward.
 */
using System;
using UnityEngine;
using WeightedRandomization;

public class SpinWheel : MonoBehaviour
{
	public TextMesh[] textBonuses;
	public Transform wheel, handle;
	public int[] rewards;
	public float[] weights;

	public string sortingLayerName = "Popup";
	public int sortingOrder = 3;
	
	float nextTick;
	int reward;
	bool spinning;
	AudioSource audioSourceWheel, audioSourceHandle;
	ParticleSystem particles;

	public float spinSpeed = 360f;
	float currentSpeed;

	WeightedRandomizer<int> randomizer;

	float currentAngle, maxAngle;

	public event Action<int> OnSpinFinished;

	void Awake()
	{
		audioSourceWheel = wheel.GetComponent<AudioSource>();
		audioSourceHandle = handle.GetComponent<AudioSource>();
		particles = GetComponentInChildren<ParticleSystem>();
	}

	void Start()
	{
		randomizer = new WeightedRandomizer<int>();
		// textBonuses, rewards and weights are read by the same index, so rewards and weights need
		// at least as many entries as textBonuses.
		for (int i = 0; i < textBonuses.Length; i += 1)
		{
			var textBonus = textBonuses[i];

			textBonus.text = rewards[i].ToString();
			textBonus.GetComponent<Renderer>().sortingLayerName = sortingLayerName;
			textBonus.GetComponent<Renderer>().sortingOrder = sortingOrder;

			randomizer.AddOrUpdateWeight(i, weights[i]);
		}
	}

	void Update()
	{
		if (!spinning) return;

		var rotation = currentSpeed * Time.deltaTime;
		currentAngle += rotation;

		wheel.Rotate(0, 0, rotation);

		// Slowing starts one full turn before the stop angle, and it takes 2.5 per frame, not per
		// second.
		if (currentAngle >= maxAngle - 360) currentSpeed -= 2.5f;

		if (currentAngle >= nextTick)
		{
			LeanTween.rotateZ(handle.gameObject, 285f, 0.05f).setFrom(359).setLoopPingPong(1);
			if (audioSourceHandle != null) audioSourceHandle.Play();
			nextTick += 45f;
		}

		if (currentAngle >= maxAngle)
		{
			wheel.rotation = Quaternion.Euler(0, 0, maxAngle);
			if (audioSourceWheel != null) audioSourceWheel.Play();
			if (particles != null) particles.Play();
			if (OnSpinFinished != null) OnSpinFinished(reward);
			spinning = false;
		}
	}

	public void Spin()
	{
		wheel.rotation = Quaternion.identity;
		handle.rotation = Quaternion.identity;

		var id = randomizer.GetNext();
		reward = rewards[id];

		nextTick = 45f;
		// Example: id 3 gives 135, plus 5 to 40, plus 720 or 1080, since the integer Range leaves
		// out 4. The stop lands at least 5 degrees inside the 45-degree span that starts at 135.
		maxAngle = (id * nextTick) + UnityEngine.Random.Range(5f, nextTick - 5f) + (360 * UnityEngine.Random.Range(2, 4));
		currentSpeed = spinSpeed;
		currentAngle = 0f;
		spinning = true;
	}
}
