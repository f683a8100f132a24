/*
 * Keeps the player's water supply as a float saved under the CurrentWater PlayerPrefs key, with
 * capacity looked up from the container name in ItemList.waterContainerSize. Start loads or seeds
 * the saved amount and container, then ChangeWaterContainer builds one droplet icon per unit of
 * capacity, and the UseWaterOverTime coroutine drains 0.1 every waterUseTime seconds. Every drain
 * or refill redraws the droplets and saves. Below a quarter of capacity the vignette closes in,
 * and at zero the player controller's Die coroutine starts.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerWaterController : MonoBehaviour
{
	float currentWater;
	float waterMax;//based off of what container the player has

	public GameObject waterDropPF;
	public RectTransform waterDisplayStartPoint;
	bool usingWater = false;
    PlayerController playerController;
    public VignetteController vignette;
    public ColorAdjustmentController colorAdjustmentController;
    public GameObject waterContainerIcon;
    public bool displayingWater;
    private Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        displayingWater = true;    
        canCollectWater = true;
        playerController = GetComponent<PlayerController>();
        if (playerController == null)
        {
            Debug.LogWarning("No player controller attached to Luna");
        }
        animator = GetComponent<Animator>();
        if (animator == null)
        {
            Debug.LogWarning("No animator attached to Luna");
        }

        currentWater = 1;

        // A missing or infinite saved value is replaced by a full cup, and the amount is then
        // always read back from PlayerPrefs.
        if (!PlayerPrefs.HasKey("CurrentWater") || float.IsInfinity(PlayerPrefs.GetFloat("CurrentWater")))
        {
            currentWater = ItemList.waterContainerSize["cup"];
            waterMax = currentWater;
            PlayerPrefs.SetFloat("CurrentWater", currentWater);
        }
        currentWater = PlayerPrefs.GetFloat("CurrentWater");

        string waterContainer = "";
        if (PlayerPrefs.HasKey("WaterContainer"))
        {
            waterContainer = PlayerPrefs.GetString("WaterContainer");
        }
        else
        {
            waterContainer = "cup";
            PlayerPrefs.SetString("WaterContainer", "cup");
        }
        // This call sets waterMax from the saved container, replacing the cup size set above.
        ChangeWaterContainer(waterContainer);

        StartCoroutine(UseWaterOverTime());
    }

    public void SaveWaterAmount()
    {
        PlayerPrefs.SetFloat("CurrentWater", currentWater);
    }

    //instead of being equippable, waterContainers can just be an amount of "carries" the player has
    public void ChangeWaterContainer(string name)
    {
        waterMax = ItemList.waterContainerSize[name];
        animator.SetInteger("WaterContainer", (int)waterMax);

        usingWater = true;
        if (displayingWater)
        {
            // Each drop sits half a prefab height above the previous one and the horizontal offset
            // flips sign, so a capacity of 3 places drops at (6,0), (-6,h) and (6,2h).
            float waterHeight = waterDropPF.GetComponent<RectTransform>().sizeDelta.y / 2;
            float waterOffset = 6;
            foreach(Image drop in waterDisplay)
            {
                Destroy(drop.gameObject);
            }
            waterDisplay.Clear();

            for (int i = 0; i < Mathf.RoundToInt(waterMax); i++)
            {
                GameObject clone = Instantiate(waterDropPF, waterDisplayStartPoint);
                clone.GetComponent<RectTransform>().localPosition = new Vector2(waterOffset, waterHeight * i);
                waterDisplay.Add(clone.GetComponent<Image>());
                waterOffset = -waterOffset;
            }

            waterContainerIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("WaterContainers/" + name);

        }
        UpdateWaterDisplay();

        if (vignette != null)
        {
            // Maps the amount to vignette strength: with capacity 4 and 0.5 water left, 1 - 0.5/1
            // gives 0.5.
            vignette.ChangeVignette(1-currentWater / (waterMax/4), Color.black, 0.2f);
        }
	}

    //update the sizes of the layers when the amount of water changes
    void UpdateWaterDisplay()
	{
        if (displayingWater)
        {
            int i = 0;
			// Fills whole drops first: with 2.3 water and four drops, drops 0 and 1 become full,
			// drop 2 gets 0.3 and drop 3 stays empty.
			for (; i + 1 <= currentWater && i < waterDisplay.Count; i ++)
            {
				waterDisplay[i].transform.GetChild(0).gameObject.GetComponent<Image>().fillAmount = 1;
			}

			if (i < waterDisplay.Count)
			{
				waterDisplay[i].transform.GetChild(0).gameObject.GetComponent<Image>().fillAmount = currentWater - i;
			}

			i++;

			for (; i < waterDisplay.Count; i++)
			{
				waterDisplay[i].transform.GetChild(0).gameObject.GetComponent<Image>().fillAmount = 0;
			}
		}

        // Saving happens even when the droplets are hidden, so every change made through this
        // method persists.
        SaveWaterAmount();
    }

	public float waterUseTime = 5;

	//bar shrink/grow timing
	IEnumerator UseWaterOverTime()
	{
		while (true)
		{
			// waterUseTime is read on each pass, so a new value applies from the next wait.
			yield return new WaitForSeconds(waterUseTime);
			if (usingWater)
			{
				UseWater(0.1f);
			}
		}
	}

	public List<Image> waterDisplay = new List<Image>();
	public void UseWater(float amount)
    {
		currentWater -= amount;
        UpdateWaterDisplay();

        //when the player has less than 1/4th water left, increase the vignette size as they lose more water
        //when they hit zero, the vignette will have the entire screen covered

		if (currentWater < waterMax / 4 && currentWater > 0)
		{
			vignette.ChangeVignette(1-currentWater / (waterMax/4), Color.black, 0.2f);

			// The dialogue message is relayed on every drain in this range until that PlayerPrefs
			// key exists.
			if (!PlayerPrefs.HasKey("MonologueWaterRunningOutPerformed"))
			{
				StorypointMessenger.Messenger.RelayMessage("runningOutOfWaterDialogueTrigger");
			}
		}

		if (currentWater<=0)
        {
            StartCoroutine(playerController.Die());
            //play a death anim and make Luna stop moving

            vignette.ChangeVignette(1, Color.black, 1);
        }
    }

    public void RestoreWater()
    {
        currentWater = waterMax;
        vignette.ResetVignette();
        UpdateWaterDisplay();
    }

    public bool RefillWater(bool silent=false)
    {
        // Refill returns true only when collection is enabled and the amount was below capacity;
        // the tutorial task update and vignette reset happen even when already full.
        if (canCollectWater)
        {
            vignette.ResetVignette();

            if (!silent)
            {
                animator.SetTrigger("CollectWater");
                SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect("RefillWater");
            }
            //still refill the player's water, but don't let them repeat the tutorial
            if (!PlayerTasks.Tasks.TaskIsCompleted("Fill up cup by the river"))
            {
                PlayerTasks.Tasks.UpdateTask("Fill up cup by the river");
            }

            if (currentWater < waterMax)
            {
                //the animation can be separated but the water will refill immediately anyway
                currentWater = waterMax;

                UpdateWaterDisplay();
                return true;
            }
        }

        return false;
    }

    public void disableWaterCollection()
    {
        canCollectWater = false;
    }


    public void enableWaterCollection()
    {
        canCollectWater = true;
    }

    /// <summary>
    /// Gates only RefillWater; RestoreWater and SetWater ignore it.
    /// </summary>
    public bool canCollectWater;

    public void SetWater(float amount)
    {
        // Saves the amount but does not redraw the droplets or the vignette.
        currentWater = amount;
        SaveWaterAmount();
    }


    public float GetCurrentWaterPercent()
    {
        return currentWater / waterMax;
    }
}
