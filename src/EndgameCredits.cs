/*
 * Runs the end-game credits scene. Stars and credit entries sit below the origin in a random box
 * and rise, then are destroyed at -minDepth. Speed is interpolated from nearSpeed at minDepth to
 * farSpeed at maxDepth. Start splits the credits text on "--", shuffles the anomaly sprites and
 * seeds minObjects stars. Update keeps the star count topped up and spawns one credit per
 * CreditPeriod after initialCreditDelay. Near the end it grows the flare, and it returns to the
 * main menu once the run is over or Escape is pressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Endgame : MonoBehaviour
{
	private PrefabSelector _selector;

	[TextArea(6,50)]
	public string credits;
	
	public float minDepth;
	public float maxDepth;
	public float width;
	public float height;
	
	public float exclusionArea = 100;
	
	
	public Transform starContainer;
	public Transform creditContainer;
	
	
	public GameObject starSpawn;
	
	public float nearSpeed = 100;
	public float farSpeed = 1000;

	private float timer;
	public float initialCreditDelay = 10;
	public float CreditPeriod = 4;
	private float creditTimer;
	private string[] creditsArray;


	public int minObjects = 100;
	
	
	private int index = 0;
	
	[NonSerialized]
	private bool transitioning;

	private List<Sprite> anomalyImages;

	/// <summary>
	/// Fetched and initialized on first use, so Initialize runs once per component.
	/// </summary>
	private PrefabSelector Selector
	{
		get
		{
			if (_selector == null)
			{
				_selector = GetComponent<PrefabSelector>();
				_selector.Initialize();
			}
			return _selector;
		}
	}
	
	/// <summary>
	/// For example, 20 credits with a 10 s delay and a 4 s period give 10 + 80 + 30 = 120 seconds.
	/// The 120 s fallback applies when there are no credits.
	/// </summary>
	private float Duration
	{
		get
		{
			if (creditsArray == null || creditsArray.Length < 1)
			{
				return 120;
			}
			else
			{
				// initial delay plus one period per credit plus time for the last one to pass
				return initialCreditDelay + creditsArray.Length * CreditPeriod + 30.0f;
			}
		}
	}
	
	public ProFlare flare;
	
	// Use this for initialization
	void Start ()
	{
		creditsArray = credits.Split(new string[]{ "--" }, StringSplitOptions.None);
		anomalyImages = new List<Sprite>(Manager<AssetManager>.Instance.allAnomalySprites);
		UniverseGenerator.Shuffle(anomalyImages, new System.Random());
		
		
		for (int i = 0; i < minObjects; i++)
		{
			Vector3 pos = GetSpawnPos();
			GameObject go = Instantiate(starSpawn, starContainer);
			go.transform.position = pos;
		}
	}
	
	public float GetDepthRatio(float y)
	{
		// Maps depth linearly so that ratio 0 is at minDepth and 1 is at maxDepth. With minDepth
		// 100 and maxDepth 1100, y = -600 gives (600 − 100) / 1000 = 0.5.
		return (-y - minDepth ) / (maxDepth - minDepth);
	}
	
	// Update is called once per frame
	void Update ()
	{
		timer += Time.unscaledDeltaTime;
		foreach (Transform t in starContainer)
		{
			// Same ratio as GetDepthRatio. Mathf.Lerp clamps it to 0..1, so objects outside the
			// depth range move at nearSpeed or farSpeed.
			float depthRatio = (-t.transform.position.y - minDepth ) / (maxDepth - minDepth);
			float speed = Mathf.Lerp(nearSpeed, farSpeed, depthRatio);
			t.transform.position += Vector3.up * speed * Time.deltaTime;
			
			if (t.transform.position.y >= -minDepth)
			{
				Destroy(t.gameObject);
			}
		}
		
		foreach (Transform t in creditContainer)
		{
			float depthRatio = (-t.transform.position.y - minDepth ) / (maxDepth - minDepth);
			float speed = Mathf.Lerp(nearSpeed, farSpeed, depthRatio);
			t.transform.position += Vector3.up * speed * Time.deltaTime;

			if (t.transform.position.y >= -minDepth)
			{
				Destroy(t.gameObject);
			}
		}
		
		// At most one star is added per frame, and it always starts at the deepest level.
		if (starContainer.childCount < minObjects)
		{
			Vector3 pos = GetSpawnPos();
			pos.y = -maxDepth;
			GameObject go = Instantiate(starSpawn, starContainer);
			go.transform.position = pos;
		}


		// creditTimer also grows during the initial delay, so the first credit spawns on the first
		// frame after timer exceeds initialCreditDelay.
		creditTimer += Time.deltaTime;
		if (creditTimer > CreditPeriod)
		{
			if (timer > initialCreditDelay)
			{
				SpawnCredit();
				creditTimer = 0;
			}
		}


		// The flare scale grows toward 1500 at 40 units per second during the last 20 seconds.
		if (timer > Duration - 20)
		{
			flare.GlobalScale = Mathf.MoveTowards(flare.GlobalScale, 1500, Time.deltaTime * 40);
		}



		if (timer > Duration || Input.GetKeyDown(KeyCode.Escape))
		{
			// The flag keeps MainMenu from being called again on later frames while the scene
			// unloads.
			if (!transitioning)
			{
				MetaManager.MainMenu();
				transitioning = true;
			}
		}
		
	}
	
	private void SpawnCredit()
	{
		// Once every credit has been shown, further calls spawn nothing.
		if (index >= creditsArray.Length)
		{
			return;
		}

		Vector3 pos = GetSpawnPos();
		pos.y = -maxDepth;

		GameObject go = Instantiate(Selector.RandomPrefab(), creditContainer);
		go.transform.position = pos;

		EndGameCreditEntity creditEntity = go.GetComponent<EndGameCreditEntity>();
		// index advances only when the prefab carries an EndGameCreditEntity, so a prefab without
		// one does not use up a credit line.
		if (creditEntity != null)
		{
			if (index < creditsArray.Length)
			{
				creditEntity.text.text = creditsArray[index].Trim();
			}
			else
			{
				creditEntity.text.text = string.Empty;
			}

			// Credits beyond the number of anomaly sprites get no image.
			if (index < anomalyImages.Count)
			{
				creditEntity.image.sprite = anomalyImages[index];
			}
			else
			{
				creditEntity.image.sprite = null;
			}

			index++;
		}
	}

	private Vector3 GetSpawnPos()
	{
		Vector3 pos = new Vector3(UnityEngine.Random.Range(-width/2, width/2), -UnityEngine.Random.Range(minDepth, maxDepth), UnityEngine.Random.Range(-height/2, height/2));

		// Retries up to 5 times while the point falls inside the central square of half-size
		// exclusionArea. After the fifth try the last point is returned even if it is still
		// inside.
		for (int i = 0; Mathf.Abs(pos.x) < exclusionArea && Mathf.Abs(pos.z) < exclusionArea && i < 5; i++)
		{
			pos = new Vector3(UnityEngine.Random.Range(-width/2, width/2), -UnityEngine.Random.Range(minDepth, maxDepth), UnityEngine.Random.Range(-height/2, height/2));
		}

		return pos;
	}
}
