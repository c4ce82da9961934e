using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Keeps a pool of instances for each of its prefabs (a Spawnable, named after the prefab), places
/// them at world positions, on the spawn lines and at the spawn points that are its children, takes
/// them back when they leave play, and runs the spawn sequences that the two cannons fire.
/// Pooled objects are inactive and sit on poolLayer; poolLimboLayer marks one that is being pooled.
/// Sequences are read from every TextAsset in Resources/SpawnSequences:
///	&lt;sequences&gt;
///		&lt;sequence name="Easy1" difficulty="1" aim="1.5"&gt;
///			&lt;fire time="0" cannon="left" spawnable="AirborneBunny" vx="50" vy="69"/&gt;
///		&lt;/sequence&gt;
///	&lt;/sequences&gt;
/// Each fire, in time order, starts turning the "left" or "right" cannon at time seconds from the
/// start of the sequence; aim seconds later the cannon fires the spawnable at the velocity vx (across,
/// towards the stage) and vy (up).
/// </summary>
public class SpawnDirector : MonoBehaviour
{
	public static SpawnDirector instance;

	public static int poolLayer = 29;
	public static int poolLimboLayer = 30;
	public static int dontPoolLayer = 31;

	/// <summary>
	/// Raised once for each sequence, when its last cannon has fired.
	/// </summary>
	public static event System.Action onSequenceComplete;

	public Transform[] prefabs;

	private List<Spawnable> spawnables;

	private CannonSpawn leftCannon;
	private CannonSpawn rightCannon;

	private static List<Sequence> _sequences;
	/// <summary>
	/// Read from the data on first use.
	/// </summary>
	private static List<Sequence> sequences
	{
		get
		{
			if(_sequences == null)
			{
				_sequences = new List<Sequence>();
				foreach(Object textAsset in Resources.LoadAll("SpawnSequences", typeof(TextAsset)))
				{
					XMLNode root = new XMLParser().Parse((textAsset as TextAsset).text);
					foreach(XMLNode sequenceNode in root.GetNodeList("sequences>0>sequence"))
						_sequences.Add(new Sequence(sequenceNode));
				}
			}
			return _sequences;
		}
	}

	void Awake()
	{
		instance = this;

		spawnables = prefabs.Select(prefab => new Spawnable(prefab)).ToList();

		leftCannon = GameObject.Find("cannonSpawnLeft").GetComponentInChildren<CannonSpawn>();
		rightCannon = GameObject.Find("cannonSpawnRight").GetComponentInChildren<CannonSpawn>();
	}

	public Spawnable GetSpawnableWithName(string name)
	{
		return spawnables.FirstOrDefault(spawnable => spawnable.name == name);
	}

	public Transform GetPrefabWithName(string name)
	{
		return GetSpawnableWithName(name).prefab;
	}

	public Transform SpawnAtWorldPosition(string spawnableName, Vector3 position)
	{
		return GetSpawnableWithName(spawnableName).ReleaseInstance(position).transform;
	}

	public Transform SpawnOnSpawnLine(string spawnLineName, string spawnableName, double linePosition)
	{
		return transform.FindChild(spawnLineName).GetComponent<SpawnLine>().SpawnAtLinePosition(GetSpawnableWithName(spawnableName), (float)linePosition);
	}

	public void RespawnOnSpawnline(string spawnLineName, Transform instanceToRespawn, double linePosition)
	{
		transform.FindChild(spawnLineName).GetComponent<SpawnLine>().RespawnAtLinePosition(instanceToRespawn, (float)linePosition);
	}

	public void RespawnOnSpawnPoint(string spawnPointName, Transform instanceToRespawn)
	{
		transform.FindChild(spawnPointName).GetComponent<SpawnPoint>().Respawn(instanceToRespawn);
	}

	/// <summary>
	/// Sends "OnPool" and puts the object back in its pool; an object already pooled is left alone.
	/// </summary>
	public static void PoolObject(GameObject instanceToPool)
	{
		if(instanceToPool.layer == poolLayer || instanceToPool.layer == poolLimboLayer)
			return;

		instanceToPool.layer = poolLimboLayer;
		instanceToPool.SendMessage("OnPool");
		instanceToPool.active = false;
		instanceToPool.layer = poolLayer;

		foreach(Spawnable spawnable in instance.spawnables)
		{
			if(spawnable.instances.Contains(instanceToPool))
				spawnable.pool.Add(instanceToPool);
		}
	}

	/// <summary>
	/// Pools every instance that is out, except those on dontPoolLayer.
	/// </summary>
	public void PoolAll()
	{
		foreach(Spawnable spawnable in spawnables)
		{
			foreach(GameObject spawned in spawnable.instances)
			{
				if(spawned.layer != dontPoolLayer)
					PoolObject(spawned);
			}
		}
	}

	/// <summary>
	/// Null when no sequence has that name. Works before any SpawnDirector wakes.
	/// </summary>
	public static Sequence GetSequenceWithName(string name)
	{
		return sequences.FirstOrDefault(sequence => sequence.name == name);
	}

	public void RunSequenceWithName(string name)
	{
		StartCoroutine("FireSequence", GetSequenceWithName(name));
	}

	/// <summary>
	/// Runs a random sequence of that difficulty; above the hardest, one of the hardest.
	/// </summary>
	public void RunRandomSequenceWithDifficulty(int difficulty)
	{
		int useDifficulty = Mathf.Min(difficulty, sequences.Max(sequence => sequence.difficulty));
		Sequence[] candidates = sequences.Where(sequence => sequence.difficulty == useDifficulty).ToArray();
		StartCoroutine("FireSequence", candidates[Random.Range(0, candidates.Length)]);
	}

	/// <summary>
	/// Stops the running sequences and the cannons' countdowns; onSequenceComplete is not raised.
	/// </summary>
	public void StopSequence()
	{
		StopCoroutine("FireSequence");
		leftCannon.TerminateCountdown();
		rightCannon.TerminateCountdown();
	}

	IEnumerator FireSequence(Sequence sequence)
	{
		float time = 0;
		foreach(XMLNode fire in sequence.fires)
		{
			float fireTime = float.Parse(fire.GetValue("@time"));
			if(fireTime > time)
				yield return new WaitForSeconds(fireTime - time);
			time = fireTime;

			CannonSpawn cannon = fire.GetValue("@cannon") == "left" ? leftCannon : rightCannon;
			float vx = float.Parse(fire.GetValue("@vx"));
			float vy = float.Parse(fire.GetValue("@vy"));
			// The cannon takes only the angle from straight up and turns it towards the stage itself.
			cannon.AimAndFire(GetSpawnableWithName(fire.GetValue("@spawnable")), new Vector2(vx, vy), sequence.aim, Mathf.Sqrt(vx * vx + vy * vy));
		}

		// A cannon fires on the first frame after its countdown ends.
		while(leftCannon.countingDown || rightCannon.countingDown)
			yield return null;

		if(onSequenceComplete != null)
			onSequenceComplete();
	}

	/// <summary>
	/// A prefab and its instances; the pool holds the ones that are not in play.
	/// </summary>
	public class Spawnable
	{
		public string name;
		public Transform prefab;
		public List<GameObject> instances = new List<GameObject>();
		public List<GameObject> pool = new List<GameObject>();

		public Spawnable(Transform prefab)
		{
			this.prefab = prefab;
			name = prefab.name;
		}

		/// <summary>
		/// Takes an instance from the pool, or makes one, puts it at position in play and sends it
		/// "OnSpawn" (which a spawnable may leave unanswered).
		/// </summary>
		public GameObject ReleaseInstance(Vector3 position)
		{
			GameObject released;
			if(pool.Count > 0)
			{
				released = pool[pool.Count - 1];
				pool.RemoveAt(pool.Count - 1);
				released.transform.position = position;
			}
			else
			{
				released = ((Transform)Object.Instantiate(prefab, position, prefab.rotation)).gameObject;
				instances.Add(released);
			}

			released.layer = prefab.gameObject.layer;
			released.active = true;
			released.SendMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
			return released;
		}
	}

	/// <summary>
	/// One sequence of the data; numAirborneBunniesToSpawn counts its fires of "AirborneBunny".
	/// </summary>
	public class Sequence
	{
		public string name;
		public int difficulty;
		public float aim;
		public XMLNodeList fires;
		public int numAirborneBunniesToSpawn;

		public Sequence(XMLNode node)
		{
			name = node.GetValue("@name");
			difficulty = int.Parse(node.GetValue("@difficulty"));
			aim = float.Parse(node.GetValue("@aim"));
			fires = node.GetNodeList("fire");
			foreach(XMLNode fire in fires)
			{
				if(fire.GetValue("@spawnable") == "AirborneBunny")
					numAirborneBunniesToSpawn++;
			}
		}
	}
}
