/*
 * Holds the audio clips and plays them on this object's AudioSource. Music uses Play and Stop,
 * while effects use PlayOneShot so they overlap the music. PlayNewPickupSound plays PickupSounds
 * in a shuffled order with no repeats within a cycle, reshuffling after every clip has played
 * once. PlayLimbSound picks one of five impact clips at random.
 */
using System;
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{

    public AudioClip[] PickupSounds;
    /// <summary>
    /// A permutation of PickupSounds indices, rebuilt by GenerateRandomSequence.
    /// </summary>
    private int[] pickupSoundSequence;

	public AudioClip PickupSoundLevelComplete;
    public AudioClip HeroDie;
    public AudioClip Jump;
    public AudioClip Pickup;

	public AudioClip WinGrotesque;
	public AudioClip WinHuman;
    public AudioClip Loose;

    public AudioClip BodyImpact1;
    public AudioClip BodyImpact2;
    public AudioClip BodyImpact3;
    public AudioClip BodyImpact4;
    public AudioClip BodyImpact5;
    /// <summary>
    /// Filled in Start from the five public impact fields.
    /// </summary>
    private AudioClip[] BodyImpacts = new AudioClip[5];

    /// <summary>
    /// Position within the current permutation; reset to 0 after each full cycle.
    /// </summary>
    private int pickupSoundIndex;

    void Start()
    {
        this.GenerateRandomSequence();

        this.BodyImpacts[0] = BodyImpact1;
        this.BodyImpacts[1] = BodyImpact2;
        this.BodyImpacts[2] = BodyImpact3;
        this.BodyImpacts[3] = BodyImpact4;
        this.BodyImpacts[4] = BodyImpact5;
    }

	public void PlayMusic() {
		audio.Play ();
	}

	public void StopMusic() {
		audio.Stop ();
	}

	public void PlayLoose() {
		audio.PlayOneShot (this.Loose);
	}

    public void PlayLimbSound()
    {
        System.Random random = new System.Random();
        // Next(5) returns 0 through 4, covering every slot.
        int randomNumber = random.Next(this.BodyImpacts.Length);
        audio.PlayOneShot(this.BodyImpacts[randomNumber]);
    }

	public void PlayWinHuman() {
		audio.PlayOneShot(this.WinHuman);
	}

	public void PlayWinGrotesque() {
		audio.PlayOneShot(this.WinGrotesque);
	}

    public void PlayPickupSoundLevelComplete()
    {
		audio.PlayOneShot(this.PickupSoundLevelComplete);
    }

    public void PlayHeroDieSound()
    {
		audio.PlayOneShot(this.HeroDie);
    }

    public void PlayJumpSound()
    {
		audio.PlayOneShot(this.Jump);
    }

    public void PlayPickupSound()
    {
		audio.PlayOneShot(this.Pickup);
    }

    public void PlayNewPickupSound()
    {
        
        // Requires Start to have built the sequence and PickupSounds to be non-empty.
        int index = this.pickupSoundSequence[this.pickupSoundIndex];
        audio.PlayOneShot(this.PickupSounds[index]);

        this.pickupSoundIndex++;
        // With 3 clips, the third play pushes the index to 3, which triggers a reshuffle and a
        // reset to 0.
        if (this.pickupSoundIndex >= this.PickupSounds.Length)
        {
            this.GenerateRandomSequence();
            pickupSoundIndex = 0;
        }
    }

    private void GenerateRandomSequence()
    {
        // Fills each slot by drawing until the value differs from every earlier slot, which yields
        // a permutation.
        this.pickupSoundSequence = new int[this.PickupSounds.Length];
        
        // generate sequence
        for (int i = 0; i < this.pickupSoundSequence.Length; i++)
        {
            bool unique = false;
			while (!unique) {
				unique = true;
				// The float range up to n − 0.01, truncated, gives 0 to n − 1. For n = 4, the top
				// draw is 3.99, which becomes 3.
				int tested = (int) UnityEngine.Random.Range(0, this.PickupSounds.Length - 0.01f);
	            for (int j = 0; j < i; j++)
	            {
	                if (tested == pickupSoundSequence[j])
	                {
	                    unique = false;
	                    break;
	                }
	            }
	            // Written on every attempt and overwritten until a unique value sticks.
	            pickupSoundSequence[i] = tested;
			}
        }
    }
}
