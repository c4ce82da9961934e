/*
 * Loads chapters and their level XML from Resources, restores unlock, pass and star progress from
 * PlayerPrefs, and runs levels or standalone action sequences by parsing XML and handing the root
 * node to an ActionSequencePlayer coroutine. Those sequences call back into this class through
 * GetInstanceOfClass and PrepareArgs, which resolve target objects and typed arguments. They also
 * spawn, look up and destroy named scene subjects kept in one list. Start builds the chapter list
 * and the cached object references the other methods rely on, and InitSubjects, run from RunLevel
 * or RunNewActionSequence, must run before any subject call. A frozen-instruction mode pauses time
 * when a chosen subject drops below a screen height and resumes when the player taps near a marked
 * point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class LevelDirector : MonoBehaviour {

	/// <summary>
	/// Number of "Chapters/Chapter N" resource folders read in Start, with N running from 1 to this
	/// value, so chapters[0] holds "Chapter 1".
	/// </summary>
	private const int numChapters = 5;

	/// <summary>
	/// Assigned in Start, so it stays null until the director has started.
	/// </summary>
	public static LevelDirector instance;

	public List<Chapter> chapters;
	
	private PlayerScript playerScript;
	private CameraController cameraController;
	public SpawnDirector spawnDirector;
	private ExitScreenCuller exitScreenCuller;
	private CampaignMode campaignMode;
	private MusicController musicController;
	private SceneDirector sceneDirector;
	
	[HideInInspector]
	public List<TextAsset> actionSequences = new List<TextAsset>();

	/// <summary>
	/// Raised by SkipCutscene, but only when it has subscribers.
	/// </summary>
	public static Action onSkipCutscene;

	/// <summary>
	/// Characters that DestroyAllNonPersistentSubjects spares and HidePersistentCharacters moves to
	/// "outSpawn"; filled in Start.
	/// </summary>
	private List<Transform> persistentCharacters;
	


	/// <summary>
	/// Read only when running in the editor; when true, Start unlocks every chapter and every
	/// level.
	/// </summary>
	public bool unlockAllInEditor = true;





	#region MonoBehaviours



	void Start () {

		instance = this;


		// chapters
		chapters = new List<Chapter>();
		for (int i = 1; i <= numChapters; i++) {
			// Every TextAsset in the chapter folder is loaded; the one named "Title" supplies the
			// display title and each other asset becomes one level.
			Object[] levelXMLFiles = Resources.LoadAll("Chapters/Chapter "+i,typeof(TextAsset));
			TextAsset chapterTitle = (TextAsset)levelXMLFiles.Where(item => item.name == "Title").FirstOrDefault ();
			levelXMLFiles = levelXMLFiles.Where(val => val.name != "Title").ToArray();
			// Without a Title asset the title falls back to the folder name, e.g. "Chapter 3".
			Chapter newChapter = new Chapter("Chapter "+i, chapterTitle == null ? "Chapter "+i : chapterTitle.text, levelXMLFiles);
			chapters.Add(newChapter);
		}

		// unlock first chapter
		chapters[0].unlocked = true;

		// Each unlocked assignment also writes a PlayerPrefs key through BaseStage.unlocked, so
		// these unlocks persist between sessions.
		if (!Application.isEditor) {

			// Outside the editor the paid product starts with all five chapters unlocked, but
			// levels inside them stay locked unless already saved as unlocked.
			if (Setup.instance.appProductType == Setup.AppProductType.paid)
			{	
				// unlock remaining chapters in the paid product
				chapters[1].unlocked = true;
				chapters[2].unlocked = true;
				chapters[3].unlocked = true;
				chapters[4].unlocked = true;
			}
		}
		else if (unlockAllInEditor) {

			// unlock all
			foreach (Chapter chapter in chapters) {
				chapter.unlocked = true;
				foreach (Level level in chapter.levels) {
					level.unlocked = true;
				}
			}

		}


		// Chapters at indexes 2 to 4 (folders Chapter 3 to 5) get stricter thresholds for their
		// first eight levels: passing and one star need 85% saved, two stars 93%, and three stars
		// stay at 100%. Each of these chapters must hold at least eight levels for this indexing
		// to succeed.
		for (int i = 2; i <= 4; i++)
		{
			for (int j = 0; j <= 7; j++)
			{
				chapters[i].levels[j].passThreshold = chapters[i].levels[j].oneStarThreshold = 0.85f;
				chapters[i].levels[j].twoStarThreshold = 0.93f;
			}
		}


		// unlock 0:0
		chapters[0].levels[0].unlocked = true;
		// Overrides the count the Level constructor summed from spawn sequences, so star ratios
		// for this level divide by 8.
		chapters[0].levels[0].numAirborneBunniesToSpawn = 8;

		// The first four levels of the first chapter disable the inventory.
		for (int i = 0; i <= 3; i++) {
			chapters[0].levels[i].canUseInventory = false;
		}

		// The first three levels of the first chapter cannot be skipped.
		for (int i = 0; i <= 2; i++) {
			chapters[0].levels[i].canBeSkipped = false;
		}

		
		// Setup Action Sequences
		Object[] actionSequences = Resources.LoadAll("ActionSequences", typeof(TextAsset));
		// The local array shadows the field of the same name, hence this.actionSequences inside
		// the loop.
		foreach(Object actionSequence in actionSequences) {
			this.actionSequences.Add((TextAsset)actionSequence);
		}
		
		// Unload unused assets
		Resources.UnloadUnusedAssets();

		// Object References
		playerScript = GameObject.FindWithTag("Player").GetComponent<PlayerScript>();
		cameraController = Camera.main.GetComponent<CameraController>();
		spawnDirector = FindObjectOfType(typeof(SpawnDirector)) as SpawnDirector;
		exitScreenCuller = FindObjectOfType(typeof(ExitScreenCuller)) as ExitScreenCuller;
		campaignMode = GameObject.FindWithTag("GameController").GetComponent<CampaignMode>();
		musicController = GameObject.Find("Audio/MusicController").GetComponent<MusicController>();
		sceneDirector = GameObject.Find("SceneDirector").GetComponent<SceneDirector>();

		// Holds the same RingMaster and WiseBunny transforms that InitSubjects adds, so Contains
		// in DestroyAllNonPersistentSubjects matches them by reference.
		persistentCharacters = new List<Transform>();
		persistentCharacters.Add(GameObject.FindWithTag("RingMaster").transform);
		persistentCharacters.Add(GameObject.Find("WiseBunny").transform);

	}

	/// <summary>
	/// Named scene objects that action sequences act on; null until InitSubjects runs.
	/// </summary>
	public List <Transform> subjects
	{
		get
		{
			return _subjects;
		}
	}

	private List<Transform> _subjects;
	/// <summary>
	/// Replaces the list with a fresh one holding the player, RingMaster and WiseBunny, dropping
	/// references to subjects spawned earlier without destroying those objects.
	/// </summary>
	private void InitSubjects() {
		Debug.Log ("InitSubjects");

		// setup scene variables
		_subjects = new List<Transform>();

		_subjects.Add(playerScript.transform);
		_subjects.Add(GameObject.FindWithTag("RingMaster").transform);
		_subjects.Add(GameObject.Find ("WiseBunny").transform);
	}

	public void DestroySubject(string subjectName) {
		DestroySubject (_subjects.Where(item => item.name == subjectName).FirstOrDefault());
	}

	/// <summary>
	/// Removed from the list before destruction, so later lookups by name no longer find it.
	/// </summary>
	public void DestroySubject(Transform subject) {
		_subjects.Remove(subject);
		GameObject.Destroy(subject.gameObject);
	}

	public void DestroyAllNonPersistentSubjects() {

		// Runs backwards because DestroySubject removes entries, which would shift later indexes
		// in a forward loop.
		for (int i = _subjects.Count-1; i >= 0 ; i--) {

			// Unity's overloaded == reports destroyed objects as null; such entries are skipped
			// here, not removed.
			if (_subjects[i] == null) {
				continue;
			}

			// Persistent characters and anything tagged Player stay; every other subject is
			// removed and destroyed.
			if (persistentCharacters.Contains( _subjects[i]) || _subjects[i].tag == "Player") {
				// spare it
			}
			else {
				// destroy it
				DestroySubject(_subjects[i]);
			}
		}
	}


	public void SpawnSubject(string spawnLineName, string prefabName, double linePos, string subjectName) {

		_subjects.RemoveAll(item => item == null); // remove any nulls that may be in the subjects list

		// Subject names act as unique keys: spawning under a name already in use destroys the
		// earlier object first.
		Transform existingSubject = _subjects.Where(item => item.name == subjectName).FirstOrDefault();
		if (existingSubject != null) {
			DestroySubject(existingSubject);
		}

		// Created off to the side at x = 100, then placed by the spawn director. Being off
		// poolLayer, a spawned subject tagged AirborneBunny counts as airborne in
		// _WaitForNoAirborneBunnies.
		Transform subject = Instantiate(spawnDirector.GetPrefabWithName(prefabName), Vector3.right * 100, Quaternion.identity) as Transform;
		subject.gameObject.layer = SpawnDirector.dontPoolLayer;
		spawnDirector.RespawnOnSpawnline(spawnLineName, subject, linePos);
		// Renamed after spawning so later lookups by subjectName find it.
		subject.name = subjectName;
		_subjects.Add(subject);
	}



	/// <summary>
	/// Same steps as the spawn-line overload, but places the subject at a named spawn point.
	/// </summary>
	public void SpawnSubject(string spawnPointName, string prefabName, string subjectName) {

		_subjects.RemoveAll(item => item == null); // remove any nulls that may be in the subjects list
		
		Transform existingSubject = _subjects.Where(item => item.name == subjectName).FirstOrDefault();
		if (existingSubject != null) {
			DestroySubject(existingSubject);
		}
		
		Transform subject = Instantiate(spawnDirector.GetPrefabWithName(prefabName), Vector3.right * 100, Quaternion.identity) as Transform;
		subject.gameObject.layer = SpawnDirector.dontPoolLayer;
		spawnDirector.RespawnOnSpawnPoint(spawnPointName, subject);
		subject.name = subjectName;
		_subjects.Add(subject);
	}

	#endregion
	




	
	#region Public methods


	/// <summary>
	/// Maps a class name from action-sequence XML to an object. Known names give cached references
	/// or singletons, and "MenuSystem" and "Menu" both give Menu.instance. Other names go through
	/// Type.GetType and FindObjectOfType. The result goes through ref so the caller's variable
	/// receives it.
	/// </summary>
	public void GetInstanceOfClass(ref UnityEngine.Object instanceObject, string className) {

		switch (className) {
		case "CameraController": 	instanceObject = cameraController; break;
		case "PlayerScript": 		instanceObject = playerScript; break;
		case "LevelDirector":		instanceObject = this; break;
		case "SpawnDirector": 		instanceObject = spawnDirector; break;
		case "ExitScreenCuller":	instanceObject = exitScreenCuller; break;
		case "CampaignMode":		instanceObject = campaignMode; break;
		case "MusicController":		instanceObject = musicController; break;
		case "SceneDirector": 		instanceObject = sceneDirector; break;
		case "MenuSystem":			instanceObject = Menu.instance; break;
		case "Menu":				instanceObject = Menu.instance; break;
		case "HUD":					instanceObject = HUD.instance; break;
		default:
			Debug.Log ("Attempting to find instance of "+className);
			System.Type instanceClass = System.Type.GetType(className);
			// Yields null when the type name doesn't resolve, when no such object is found, or
			// when the found object isn't a MonoBehaviour.
			instanceObject = instanceClass == null ? null : FindObjectOfType(instanceClass) as MonoBehaviour;
			break;
		}

	}


	public void RunLevel(int chapterIndex, int levelIndex) {

		// A locked level is refused with a log message and nothing starts.
		if (!chapters[chapterIndex].levels[levelIndex].unlocked) {
			Debug.Log("Can not play level because it is locked");
			return;
		}
		
		// Subjects reset first, so each run starts with only the three core characters.
		InitSubjects();
		
		// Setup action sequence
		ActionSequencePlayer actionSequencePlayer = new ActionSequencePlayer(this);
		// The lambda reads the event only when the sequence finishes, so handlers subscribed after
		// RunLevel are still called.
		actionSequencePlayer.onActionSequenceComplete += () => onLevelExecutionComplete();
		Debug.Log(chapters[chapterIndex].levels[levelIndex].name);
		XMLParser parser = new XMLParser();
		XMLNode rootActionSequence = parser.Parse((chapters[chapterIndex].levels[levelIndex].levelXML as TextAsset).text);
		
		// Runs as a coroutine on this MonoBehaviour, so it stops if this object is disabled or
		// destroyed.
		StartCoroutine( actionSequencePlayer.Run(rootActionSequence));
	}

	public void RunNewActionSequence(TextAsset actionSequenceFile, Action onComplete) {
		XMLParser parser = new XMLParser();
		XMLNode rootActionSequence = parser.Parse(actionSequenceFile.text);
		RunNewActionSequence(rootActionSequence, onComplete);
	}

	/// <summary>
	/// Same flow as RunLevel but with no lock check, and completion goes to the given callback
	/// instead of the event.
	/// </summary>
	public void RunNewActionSequence(XMLNode actionSequenceRoot, Action onComplete) {
		InitSubjects();
		
		// Setup action sequence
		ActionSequencePlayer actionSequencePlayer = new ActionSequencePlayer(this);
		actionSequencePlayer.onActionSequenceComplete += () => onComplete();
		StartCoroutine( actionSequencePlayer.Run(actionSequenceRoot ));
	}
	
	/**
	 * prepareArgs
	 * 
	 * Method to prepare arguments that will be passed to later invokes. args will be prepared
	 * based on their type. If the argument contains a value (#value) it will be passed as a string.
	 * If the argument contains a type (@type) the supplied value will be cast into that type.
	 * If the argument contains a subject name (@subject) the specified subject will be returned.
	 * Lastly if the @type is an array (System.Array) the method will recursively call itself to
	 * resolve each element within the array.
	 * 
	 * - prepedArgs -> array of resolved args that can be used in invoking a method
	 * - argTypes -> array of resolved argument types that can be used in invoking a method
	 * 
	 * 
	 * */
	public void PrepareArgs(XMLNodeList args, ref object[] prepedArgs, ref Type[] argTypes){
		// The caller must size both arrays to args.length; i pairs each arg with its slot.
		int i = 0;
		foreach (XMLNode arg in args) {
			
			string valueString = arg.GetValue("@value");
			string subjectString = arg.GetValue("@subject");
			string typeString = arg.GetValue("@type");
			
			// Without @type the raw @value string is passed, which is null if the arg has no
			// @value.
			if (typeString == null) {
				prepedArgs[i] = valueString;
				argTypes[i] = Type.GetType("System.String");
			} else {
				// @value takes precedence over @subject, so a "System.Array" arg that also has
				// @value goes through ChangeType instead of the array branch.
				if (valueString != null) {
					Type argType = Type.GetType(arg.GetValue("@type"));
					prepedArgs[i] = Convert.ChangeType(valueString, argType); //It can cast from string to int at least
					argTypes[i] = argType;
				} else if( subjectString != null ) {
					// A missing subject leaves null in the slot while the type stays Transform.
					prepedArgs[i] = Convert.ChangeType( _subjects.Where(item => item.name == subjectString).FirstOrDefault(), typeof(Transform));
					argTypes[i] = typeof(Transform);
					if(prepedArgs[ i ] == null){
						Debug.LogError("subject named " + subjectString + " was not found in List<Transform> _subjects");
					} else {
						Debug.Log ("Found subject " + prepedArgs[i]);
					}
				} else if ( typeString == "System.Array" ) {
					// The "element" children are resolved by the same rules into an object[], so
					// arrays can nest.
					XMLNodeList subArgs = arg.GetNodeList("element");
					var newPrepedArgs = new object[subArgs.length];
					var newArgTypes = new Type[subArgs.length];
					PrepareArgs(subArgs, ref newPrepedArgs, ref newArgTypes);
					prepedArgs[ i ] = newPrepedArgs;
					argTypes[ i ] = typeof(object[]);
				}
			}
			i ++;
		}
	}

	private Type[] GetTypes( XMLNodeList args ) {

		Type[] types = new Type[args.length];
		int i = 0;

		foreach (XMLNode arg in args)
		{
			string typeString = arg.GetValue("@type");
			Type type;
			if (typeString == null) {
				type = typeof(string);
			} else {
				type = Type.GetType(typeString);
			}
			
			if (type != null) {
				types[ i ] = type;
			}
			Debug.Log (type.Name);
			i++;
		}

		return types;
	}

	public delegate void LevelExecutionCompleteHandler();
	public event LevelExecutionCompleteHandler onLevelExecutionComplete;

	public delegate void StopLevelHandler();
	/// <summary>
	/// Static, so subscribers hear it from any director; StopLevel raises it before hiding
	/// characters.
	/// </summary>
	public static event StopLevelHandler onStopLevel;

	public delegate void SilenceAllSubjectsHandler();
	public static event SilenceAllSubjectsHandler onSilenceAllSubjects;

	public delegate void NoAirborneBunniesHandler();
	/// <summary>
	/// Raised by _WaitForNoAirborneBunnies once no AirborneBunny-tagged object is off poolLayer.
	/// </summary>
	public static event NoAirborneBunniesHandler onNoAirborneBunnies;

	/// <summary>
	/// Ends a level: notifies listeners, sends persistent characters to "outSpawn", and undoes a
	/// running frozen instruction so the game doesn't stay paused at time scale 0.
	/// </summary>
	public void StopLevel() {
	
	if (onStopLevel != null) {
			onStopLevel();
		}

		HidePersistentCharacters();

		if (inFrozenInstruction) {
			inFrozenInstruction = false;
			Time.timeScale = 1;
			HUD.instance.ClearTapHereMarker();
		}

		// Also disarms a primed trigger that hasn't fired yet.
		frozenInstructionPrimed = false;
	}
	
	public void SkipCutscene() {
		if (onSkipCutscene != null) {
			onSkipCutscene();
		}
	}

	
	public void HidePersistentCharacters() {
		foreach(var player in persistentCharacters) {
			// Uses the static SpawnDirector.instance, not the cached spawnDirector field.
			SpawnDirector.instance.RespawnOnSpawnPoint("outSpawn", player);
		}
	}

	public void SilenceAllSubjects() {
		onSilenceAllSubjects();
	}

	public void DoAfterSeconds(float seconds, Action onComplete) {
		StartCoroutine(UsefulRoutines.DoAfterSeconds(seconds, onComplete));
	}

	public void WaitForNoAirborneBunnies() {
		StartCoroutine( _WaitForNoAirborneBunnies() );
	}

	/// <summary>
	/// Polls every 0.25 seconds of scaled time, so polling halts while timeScale is 0. Even when
	/// nothing is airborne the loop yields once, so the event fires at least 0.25 s after the call.
	/// </summary>
	private IEnumerator _WaitForNoAirborneBunnies() {

		bool waitForNoAirborneBunnies = true;
		while(waitForNoAirborneBunnies) {
			GameObject[] airborneBunnies = GameObject.FindGameObjectsWithTag("AirborneBunny");
			int count = 0;
			foreach(GameObject airborneBunny in airborneBunnies) {
				if (airborneBunny.layer != SpawnDirector.poolLayer) {
					count++;
				}
			}
			waitForNoAirborneBunnies = count != 0; // continue to wait if any bunnies are not poolLayer
			yield return new WaitForSeconds(0.25f);
		}
		if (onNoAirborneBunnies != null) {
			onNoAirborneBunnies();
		}

	}


	public int GetNumberOfAirborneBunniesInLevel(int chapterIndex, int levelIndex) {
		return chapters[chapterIndex].levels[levelIndex].numAirborneBunniesToSpawn;
	}

	/// <summary>
	/// Walks chapters, then levels, in order and returns the first locked level, or null when all
	/// are unlocked.
	/// </summary>
	public Level GetNextLockedLevel() {
		foreach (Chapter chapter in chapters) {
			foreach (Level level in chapter.levels) {
				if (!level.unlocked) {
					return level;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Unlocks every level but leaves chapter flags as they are.
	/// </summary>
	public void UnlockAllLevels() {
		foreach (Chapter chapter in chapters) {
			foreach (Level level in chapter.levels) {
				level.unlocked = true;
			}
		}
	}

	/// <summary>
	/// Clears stars, best count and pass flag of every level, and relocks every level except the
	/// first one of the first chapter; chapter unlock flags are untouched.
	/// </summary>
	public void DeleteProgress() {
		bool isFirstLevel = true;
		foreach (Chapter chapter in chapters) {
			foreach (Level level in chapter.levels) {
				level.ClearStars();
				if (isFirstLevel) {
					isFirstLevel = false;
				} else {
					level.Relock();
				}
			}
		}
	}
	
	#endregion



	#region inner classes
	
	/// <summary>
	/// Unlock and pass state live in PlayerPrefs keys formed from the name plus ".unlocked" and
	/// ".passed"; the key's presence means true, whatever value it holds.
	/// </summary>
	public class BaseStage {
		protected string _name;
		private bool _unlocked;
		private bool _passed;
		
		public BaseStage(string name) {
			this.name = name;
			_unlocked = PlayerPrefs.HasKey(name+".unlocked");
			_passed = PlayerPrefs.HasKey(name+".passed");
		}

		public string name {
			get { return _name; }
			protected set { _name = value; }
		}

		/// <summary>
		/// Setting true writes the key and setting false deletes it, so the constructor's HasKey
		/// check restores the flag after a restart.
		/// </summary>
		public bool unlocked {
			get { return _unlocked; }
			set {
				_unlocked = value;
				if (value) {
					PlayerPrefs.SetInt (name+".unlocked", 1);
				} else {
					PlayerPrefs.DeleteKey (name+".unlocked");
				}
			}
		}

		public virtual bool passed {
			get { return _passed; }
			protected set {
				_passed = value;
				if (value) {
					PlayerPrefs.SetInt (name+".passed", 1);
				} else {
					PlayerPrefs.DeleteKey(name+".passed");
				}
			}
		}
	}
	
	public class Chapter : BaseStage {
		#region properties
		
		public List<Level> levels;
		public string title;
		
		#endregion
		
		public Chapter(string name, string title, Object[] levelXMLFiles) : base(name) {

			this.title = title;

			// load levels
			levels = new List<Level>();
			foreach(Object xmlFile in levelXMLFiles) {
				// Level names join the chapter name and asset name with no separator, e.g.
				// "Chapter 2" and asset "Intro" give "Chapter 2Intro", the prefix of all that
				// level's PlayerPrefs keys.
				Level newLevel = new Level(name+xmlFile.name, xmlFile, this);
				levels.Add(newLevel);
			}
		}

		/// <summary>
		/// Recomputed from the levels on each read; once all are passed it also stores the
		/// chapter's ".passed" key. A chapter with no levels counts as passed.
		/// </summary>
		public override bool passed {
			get {
				foreach (Level level in levels) {
					if (!level.passed) {
						return false;
					}
				}
				base.passed = true;
				return base.passed;
			}
		}
		public int levelsPassed {
			get {
				int passed = 0;
				foreach (Level level in levels) {
					if (level.passed) {
						passed++;
					}
				}
				return passed;
			}
		}

		public int stars {
			get {
				int stars = 0;
				foreach (Level level in levels) {
					stars+= level.stars;
				}
				return stars;
			}
		}

	}
	
	/// <summary>
	/// Holds per-level settings, score thresholds as fractions of bunnies saved, and best results
	/// saved to PlayerPrefs; previous-attempt values live only in memory.
	/// </summary>
	public class Level : BaseStage {
		
		#region properties

		public readonly Chapter chapter;
		public int numAirborneBunniesToSpawn;
		public readonly Object levelXML;
		public bool canUseInventory = true;
		public bool canBeSkipped = true;

		private int _bunniesSaved_previousAttempt;
		private int _stars_previousAttempt;
		private int _bunniesSaved_best;
		private int _stars;

		public float passThreshold = .8f;
		public float oneStarThreshold = .8f;
		public float twoStarThreshold = .9f;
		public float threeStarThreshold = 1f;
		
		#endregion

		public Level(string name, Object levelXML, Chapter chapter) : base(name) {

			this.chapter = chapter;
			this.levelXML = levelXML;

			// GetInt returns 0 when the key is absent, so a new level starts with zero stars and a
			// best of zero.
			_stars = PlayerPrefs.GetInt(name+".stars");
			_bunniesSaved_best = PlayerPrefs.GetInt(name+".bunniesSaved_best");

			// figure out how many bunnies there are to save
			XMLParser parser = new XMLParser();
			XMLNode rootActionSequence = parser.Parse((levelXML as TextAsset).text);
			// Sums the bunny counts of the spawn sequences named by top-level RunSequenceWithName
			// actions, e.g. sequences of 5 and 3 give 8; a repeated sequence counts each time, and
			// other actions add nothing.
			XMLNodeList actions = rootActionSequence.GetNodeList("root>0>action");
			foreach (XMLNode action in actions) {
				
				string methodString = action.GetValue("@method");
				
				if ( methodString == null) {

				} else {

					if ( methodString == "RunSequenceWithName") {
						string sequenceName = action.GetValue("arg>0>@value");
						SpawnDirector.Sequence spawnSequence = SpawnDirector.GetSequenceWithName(sequenceName);
						if ( spawnSequence == null ) {
							
							Debug.LogError("sequence named "+sequenceName+" in "+name+" does not exist!");
						} else {
							numAirborneBunniesToSpawn += spawnSequence.numAirborneBunniesToSpawn;
							
						}
					}
				}

			}

		}



		public int bunniesSaved_previousAttempt {
			get { return _bunniesSaved_previousAttempt; }
			protected set { _bunniesSaved_previousAttempt = value; }
		}
		public int stars_previousAttempt {
			get { return _stars_previousAttempt; }
			protected set { _stars_previousAttempt = value; }
		}
		public int bunniesSaved_best {
			get { return _bunniesSaved_best; }
			private set {
				_bunniesSaved_best = value;
				PlayerPrefs.SetInt(name+".bunniesSaved_best", value);
			}
		}
		public int stars {
			get { return _stars; }
			private set {
				_stars = value;
				PlayerPrefs.SetInt(name+".stars", value);
			}
		}

		public void ClearStars() {
			_stars = 0;
			PlayerPrefs.DeleteKey(name+".stars");
			
			_bunniesSaved_best = 0;
			PlayerPrefs.DeleteKey(name+".bunniesSaved_best");

			passed = false;
		}
		
		public void Relock() {
			unlocked = false;
		}
		
		/// <summary>
		/// The latest attempt is always recorded; best and stored stars change only when the count
		/// strictly beats the best, so a tie keeps the earlier stars.
		/// </summary>
		public void StoreLevelResults(int numBunniesSaved) {

			bunniesSaved_previousAttempt = numBunniesSaved;
			stars_previousAttempt = StarsForBunniesSaved(numBunniesSaved);
			
			if (numBunniesSaved > bunniesSaved_best) {
				bunniesSaved_best = numBunniesSaved;
				stars = stars_previousAttempt;
			}

		}

		/// <summary>
		/// With 10 to spawn and default thresholds, 8 saved gives 0.8 (pass, one star), 9 gives
		/// two, 10 gives three, and 7 gives none. Stars are counted only inside the pass branch, so
		/// a one-star threshold below passThreshold has no effect.
		/// </summary>
		public int StarsForBunniesSaved(int numBunniesSaved) {

			float proportionSaved = (float)numBunniesSaved / (float)numAirborneBunniesToSpawn;
			int stars = 0;
			if (proportionSaved >= passThreshold) {
				if (!passed) {
					passed = true;
					// Reading chapter.passed stores the chapter's passed key once every level is
					// passed, and the event is logged then.
					if (chapter.passed) {
						FlurryBinding.logEvent(chapter.name+"Passed", false);
					}
				}

				if (proportionSaved >= threeStarThreshold) {
					stars = 3;
				} else if (proportionSaved >= twoStarThreshold) {
					stars = 2;
				} else if (proportionSaved >= oneStarThreshold) {
					stars = 1;
				}
			}
			return stars;
		}

	}
	#endregion



	#region Frozen Instruction

	/// <summary>
	/// Armed by FrozenInstructionAtSubjectPositionY and cleared when FixedUpdate fires or StopLevel
	/// runs.
	/// </summary>
	private bool frozenInstructionPrimed;
	
	private Transform frozenInstructionSubject;
	private float frozenInstructionTriggerPositionY;
	private Vector2 frozenInstructionPositionToTap;
	/// <summary>
	/// True while time is paused waiting for a tap; Update clears it.
	/// </summary>
	private bool inFrozenInstruction;

	/// <summary>
	/// The trigger height is a fraction of screen height turned into world Y now, with the current
	/// camera; the tap point stays in screen pixels. On a 1080-pixel-high screen, 0.25 gives screen
	/// y 270 before conversion.
	/// </summary>
	public void FrozenInstructionAtSubjectPositionY(string subjectName, double triggerScreenPercentageY,
	                                                double touchScreenPercentageX, double touchScreenPercentageY) {
	
		frozenInstructionSubject = subjects.Where(item => item.name == subjectName).FirstOrDefault();
		
		frozenInstructionTriggerPositionY = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height * (float)triggerScreenPercentageY).y;
		frozenInstructionPositionToTap = new Vector2(Screen.width * (float)touchScreenPercentageX, Screen.height * (float)touchScreenPercentageY);
		
		frozenInstructionPrimed = true;
		
	}
	
	void FixedUpdate() {
		
		if (inFrozenInstruction || !frozenInstructionPrimed) {
			return;
		}
		
		// Fires once the subject is at or below the trigger height; with timeScale at 0
		// FixedUpdate stops running, so Update takes over.
		if (frozenInstructionSubject.position.y <= frozenInstructionTriggerPositionY) {
			Debug.Log("subject has passed bellow y = "+frozenInstructionTriggerPositionY);
			
			HUD.instance.DisplayTapHereMarker(frozenInstructionPositionToTap);

			Time.timeScale = 0;
			inFrozenInstruction = true;
			frozenInstructionPrimed = false;
		}
		
	}
	void Update() {
		
		if (!inFrozenInstruction) {
			return;
		}
		
		// Only the first touch counts, and only on the frame it begins.
		if (Input.touchCount == 0 || Input.touches[0].phase != TouchPhase.Began) {
			return;
		}
		
		Vector2 touchPosition = Input.touches[0].position;
		
		
		// The tap radius is one fifteenth of screen width using integer division, e.g. 72 pixels
		// on a 1080-wide screen.
		if (Vector2.Distance(touchPosition, frozenInstructionPositionToTap) <= Screen.width / 15) { //if its close enough to the tap destination (touch a wide vicinity of it)
			
			Time.timeScale = 1;
			inFrozenInstruction = false;

			HUD.instance.ClearTapHereMarker();
			
			playerScript.Boost(Camera.main.ScreenToWorldPoint(frozenInstructionPositionToTap)); // boost player to destination
			
		}
		
	}
	
	#endregion
}
