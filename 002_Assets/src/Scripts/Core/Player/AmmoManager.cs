/*
 * Pools projectiles and effect objects so firing reuses deactivated instances instead of
 * instantiating every shot. Player shots are cached per fire type and fire class, and enemy shots
 * per enemy fire type, each in 256-slot arrays. A fetch scans for the first inactive cached
 * object, reactivates it and empties its slot; a release deactivates the object and writes it at a
 * cursor shared by every type of that side, which wraps at 256. Prefabs come from the helper
 * scripts through lookup tables built on first use, so enemyHelper and helperScript must be set
 * before any cache miss or prepopulation. Impacts, scatter explosions and splash rings use
 * separate 256-entry stores, and impacts and scatter explosions are skipped below 45 FPS.
 */
using UnityEngine;
using System.Collections.Generic;

/*
* Manages ammo objects for all FireTypes
* Public interfaces
*	GetAmmo(turret, pos, quaternion, FireType, FireClass)
*	GetAmmo(turret, pos, quaternion)
*	GetImpact(pos, quaternion);
*/
public enum EnemyFireType {
	LightBasic		,	//0
	Slug			,	//1
	Ball			,	//2
	Grenade			,	//3
	Lightning		,	//4
	PurpleSquare	,	//5
	Fire			,	//6
	Fire2			,	//7
	SlugOrangeStar	,	//8
	Plasma			,	//9
	LightBasicOrangeStar,//10
	LightBlackStar	,	//11
	LightBasicGreen, 	//12
	Landmine		,	//13
	BlueArrow		,	//14
	RedCircle		,	//15
	PurpleBolt		,	//16
	Boss1			,	//17
	Boss2			,	//18
	Boss3			,	//19
	SuperShot		,	//20: count of the ammo types above
	/// <summary>
	/// These values lie past the 20 entries that InitializeEnemyAmmo and the enemy prefab table
	/// create, so they have no cache array or prefab.
	/// </summary>
	Ramming, Explosion, Crushed, Radiation, Missile, PlasmicCell, BFL, Splash	// damage sources, no ammo
}

public class AmmoManager {

	/// <summary>
	/// Created on first access, which builds only the player cache; enemyAmmo stays null until
	/// InitializeEnemyAmmo or ClearAmmo runs.
	/// </summary>
	static AmmoManager instance;
	public static AmmoManager Instance {
		get {
			if (instance == null)  { 
				instance = new AmmoManager(); 
				instance.InitializePlayerAmmo();
			} 
			return instance; 
		}
	}

	/// <summary>
	/// Prefab sources read once when each prefab table is first built, so they must be assigned
	/// before then.
	/// </summary>
	public EnemyHelperScript enemyHelper;
	public PlayerHelperScript helperScript;

	/// <summary>
	/// Slots per cache array and the wrap point of both release cursors.
	/// </summary>
	const int MaxCacheCount = 256;
	/// <summary>
	/// Drops every cached reference for impacts, scatter explosions, splash rings and ammo without
	/// destroying any object. scatterCount and splashCount are not reset, so afterwards the ring
	/// getters see a full count with null slots, which they handle by instantiating.
	/// </summary>
	public void ClearAmmo(){

		//flush out old stuff
		for(int i = 0; i < MaxSystems; i++){
			impacts[i] = null;
			scatterExplosion[i] = null;
			splashObjects[i] = null;
		}

		InitializePlayerAmmo();
		InitializeEnemyAmmo();
	}

	/// <summary>
	/// The nested dictionaries are built only on the first call: 41 fire types, each with one
	/// 256-slot array per FireClass. Every call then nulls all slots, so cached objects are
	/// forgotten.
	/// </summary>
	public void InitializePlayerAmmo(){
		//do not reload during gamplay
		int nFireTypes = 41;
		int nFireClasses = (int)FireClass.Count;

		if(playerAmmo == null){
			playerAmmo = new Dictionary<FireType, Dictionary<FireClass, GameObject[]>>();
			for(int i = 0; i < nFireTypes; i++){
				playerAmmo[(FireType)i] = new Dictionary<FireClass, GameObject[]>();
				for(int j = 0; j < nFireClasses; j++)
					playerAmmo[(FireType)i][(FireClass)j] = new GameObject[MaxCacheCount];
			}
		}

		for(int i = 0; i < nFireTypes; i++){
			for(int j = 0; j < nFireClasses; j++)
				for(int k = 0; k < MaxCacheCount; k++)
					playerAmmo[(FireType)i][(FireClass)j][k] = null;
		}
	}

	/// <summary>
	/// Builds one 256-slot array for each EnemyFireType below SuperShot on the first call, then
	/// nulls every slot on each call.
	/// </summary>
	public void InitializeEnemyAmmo(){
		int nFireTypes = (int) EnemyFireType.SuperShot;
		int nFireClasses = (int)FireClass.Count;

		if(enemyAmmo == null){
			enemyAmmo = new Dictionary<EnemyFireType, GameObject[]>();
			for(int i = 0; i < nFireTypes; i++)
				for(int j = 0; j < nFireClasses; j++)
					enemyAmmo[(EnemyFireType)i] = new GameObject[MaxCacheCount];
		}

		for(int i = 0; i < nFireTypes; i++)
			for(int j = 0; j < MaxCacheCount; j++)
				enemyAmmo[(EnemyFireType)i][j] = null;
	}
		
	/// <summary>
	/// Builds the table from enemyHelper once, indexed by the enum's integer value; later calls
	/// only look up ft.
	/// </summary>
	GameObject GetBulletPrefab(GameObject turret, EnemyFireType ft){
		if(enemyAmmoPrefabs == null){
			enemyAmmoPrefabs = new GameObject[(int)EnemyFireType.SuperShot];
			enemyAmmoPrefabs[0] = enemyHelper.LightBasic;
			enemyAmmoPrefabs[1] = enemyHelper.Slug;
			enemyAmmoPrefabs[2] = enemyHelper.Ball;
			enemyAmmoPrefabs[3] = enemyHelper.Grenade;
			enemyAmmoPrefabs[4] = enemyHelper.Lightning;
			enemyAmmoPrefabs[5] = enemyHelper.PurpleSquare;
			enemyAmmoPrefabs[6] = enemyHelper.Fire;
			enemyAmmoPrefabs[7] = enemyHelper.Fire2;
			enemyAmmoPrefabs[9] = enemyHelper.PurplePlasma;
			enemyAmmoPrefabs[(int)EnemyFireType.LightBasicOrangeStar] = enemyHelper.LightBasicOrangeStar;
			enemyAmmoPrefabs[(int)EnemyFireType.LightBlackStar] = enemyHelper.LightBlackStar;
			enemyAmmoPrefabs[(int)EnemyFireType.LightBasicGreen] = enemyHelper.LightBasicGreen2;
			enemyAmmoPrefabs[(int)EnemyFireType.Landmine] = enemyHelper.Landmine;
			enemyAmmoPrefabs[(int)EnemyFireType.BlueArrow] = enemyHelper.BlueArrow;
			enemyAmmoPrefabs[(int)EnemyFireType.RedCircle] = enemyHelper.RedCircle;
			enemyAmmoPrefabs[(int)EnemyFireType.PurpleBolt] = enemyHelper.PurpleBolt;
			enemyAmmoPrefabs[(int)EnemyFireType.Boss1] = enemyHelper.Boss1;
			enemyAmmoPrefabs[(int)EnemyFireType.Boss2] = enemyHelper.Boss2;
			enemyAmmoPrefabs[(int)EnemyFireType.Boss3] = enemyHelper.Boss3;
		}

		return enemyAmmoPrefabs[(int)ft];
	}

	/// <summary>
	/// Builds a 41 by FireClass.Count table from helperScript once; entries not assigned below stay
	/// null. For Lightning it writes turret onto the returned prefab's own LightningBulletScript.
	/// </summary>
	GameObject GetBulletPrefab(GameObject turret, FireType ft, FireClass fc){

		if(playerAmmoPrefabs == null){
			int nFireTypes = 41;
			int nFireClasses = (int)FireClass.Count;
			playerAmmoPrefabs = new GameObject[nFireTypes, nFireClasses];

			playerAmmoPrefabs[(int)FireType.Basic, 	(int)FireClass.Light] = 		helperScript.LightBasicPrefab;
			playerAmmoPrefabs[(int)FireType.Basic, 	(int)FireClass.Medium] = 		helperScript.MediumBasicPrefab;
			playerAmmoPrefabs[(int)FireType.Basic, 	(int)FireClass.Heavy] = 		helperScript.HeavyBasicPrefab;

			playerAmmoPrefabs[(int)FireType.Smart, 	(int)FireClass.Light] = 		helperScript.LightSmartPrefab;
			playerAmmoPrefabs[(int)FireType.Smart, 	(int)FireClass.Medium] = 		helperScript.MediumSmartPrefab;
			playerAmmoPrefabs[(int)FireType.Smart, 	(int)FireClass.Heavy] = 		helperScript.HeavySmartPrefab;

			playerAmmoPrefabs[(int)FireType.Shielded, 	(int)FireClass.Light] = 	helperScript.LightShieldedPrefab;
			playerAmmoPrefabs[(int)FireType.Shielded, 	(int)FireClass.Medium] = 	helperScript.MediumShieldedPrefab;
			playerAmmoPrefabs[(int)FireType.Shielded, 	(int)FireClass.Heavy] = 	helperScript.HeavyShieldedPrefab;

			playerAmmoPrefabs[(int)FireType.Grenade, (int)FireClass.Light] = 		helperScript.LightGrenadePrefab;
			playerAmmoPrefabs[(int)FireType.Grenade, (int)FireClass.Medium] = 		helperScript.MediumGrenadePrefab;
			playerAmmoPrefabs[(int)FireType.Grenade, (int)FireClass.Heavy] = 		helperScript.HeavyGrenadePrefab;

			playerAmmoPrefabs[(int)FireType.Plasma, (int)FireClass.Light] = 		helperScript.LightPlasmaPrefab;
			playerAmmoPrefabs[(int)FireType.Plasma, (int)FireClass.Medium] = 		helperScript.MediumPlasmaPrefab;
			playerAmmoPrefabs[(int)FireType.Plasma, (int)FireClass.Heavy] = 		helperScript.HeavyPlasmaPrefab;

			playerAmmoPrefabs[(int)FireType.FireBall, (int)FireClass.Light] = 		helperScript.LightFirePrefab;
			playerAmmoPrefabs[(int)FireType.FireBall, (int)FireClass.Medium] = 		helperScript.MediumFirePrefab;
			playerAmmoPrefabs[(int)FireType.FireBall, (int)FireClass.Heavy] = 		helperScript.HeavyFirePrefab;

			playerAmmoPrefabs[(int)FireType.Slug, (int)FireClass.Light] = 			helperScript.LightSlugPrefab;
			playerAmmoPrefabs[(int)FireType.Slug, (int)FireClass.Medium] = 			helperScript.MediumSlugPrefab;
			playerAmmoPrefabs[(int)FireType.Slug, (int)FireClass.Heavy] = 			helperScript.HeavySlugPrefab;

			playerAmmoPrefabs[(int)FireType.Scatter, (int)FireClass.Light] = 		helperScript.LightScatterPrefab;
			playerAmmoPrefabs[(int)FireType.Scatter, (int)FireClass.Medium] = 		helperScript.MediumScatterPrefab;
			playerAmmoPrefabs[(int)FireType.Scatter, (int)FireClass.Heavy] = 		helperScript.HeavyScatterPrefab;

			playerAmmoPrefabs[(int)FireType.Lightning, (int)FireClass.Light] = 		helperScript.LightLightningPrefab;
			playerAmmoPrefabs[(int)FireType.Lightning, (int)FireClass.Medium] = 	helperScript.MediumLightningPrefab;
			playerAmmoPrefabs[(int)FireType.Lightning, (int)FireClass.Heavy] = 		helperScript.HeavyLightningPrefab;

			playerAmmoPrefabs[(int)FireType.Shotgun, (int)FireClass.Light] = 		helperScript.LightShotgunPrefab;
			playerAmmoPrefabs[(int)FireType.Shotgun, (int)FireClass.Medium] = 		helperScript.MediumShotgunPrefab;
			playerAmmoPrefabs[(int)FireType.Shotgun, (int)FireClass.Heavy] = 		helperScript.HeavyShotgunPrefab;

			playerAmmoPrefabs[(int)FireType.StickyGrenade, (int)FireClass.Light] =	helperScript.LightStickyGrenadePrefab;
			playerAmmoPrefabs[(int)FireType.StickyGrenade, (int)FireClass.Medium] = helperScript.MediumStickyGrenadePrefab;
			playerAmmoPrefabs[(int)FireType.StickyGrenade, (int)FireClass.Heavy] = 	helperScript.HeavyStickyGrenadePrefab;

			playerAmmoPrefabs[(int)FireType.Uranium, (int)FireClass.Light] = 		helperScript.LightUraniumPrefab;
			playerAmmoPrefabs[(int)FireType.Uranium, (int)FireClass.Medium] = 		helperScript.MediumUraniumPrefab;
			playerAmmoPrefabs[(int)FireType.Uranium, (int)FireClass.Heavy] = 		helperScript.HeavyUraniumPrefab;

			playerAmmoPrefabs[(int)FireType.ScatterPellet, 	(int)FireClass.Light] = 	helperScript.LightScatterPelletPrefab;
			playerAmmoPrefabs[(int)FireType.ScatterPellet, 	(int)FireClass.Medium] = 	helperScript.MediumScatterPelletPrefab;
			playerAmmoPrefabs[(int)FireType.ScatterPellet, 	(int)FireClass.Heavy] = 	helperScript.HeavyScatterPelletPrefab;

			playerAmmoPrefabs[(int)FireType.ShotgunPellet, (int)FireClass.Light] = 	helperScript.LightShotgunPelletPrefab;
			playerAmmoPrefabs[(int)FireType.ShotgunPellet, (int)FireClass.Medium] = 	helperScript.MediumShotgunPelletPrefab;
			playerAmmoPrefabs[(int)FireType.ShotgunPellet, (int)FireClass.Heavy] = 	helperScript.HeavyShotgunPelletPrefab;
		}

		GameObject gameObjectToReturn = playerAmmoPrefabs[(int)ft, (int)fc];
		if(ft == FireType.Lightning){
			LightningBulletScript lighting = gameObjectToReturn.GetComponent<LightningBulletScript>();
			if(lighting != null)
				lighting.turret = turret;
		}
		
        return gameObjectToReturn;
	}

	/// <summary>
	/// Returns null without playing anything while FPS is under 45, so callers must handle null.
	/// Otherwise it takes the first cached system, moves and replays it and empties its slot, or
	/// instantiates a new one when none is cached. Either way the result is handed to
	/// ParticleManager.
	/// </summary>
	public ParticleSystem GetImpact(Vector3 pos, Quaternion q){
		if (FPSDisplay.FPS < 45)
			return null;

		ParticleSystem impact = null;
		for(int i = 0; i < MaxSystems; i++){
			if(impacts[i] != null){
				impact = impacts[i];
				impact.transform.position = pos;
				impact.transform.rotation = q;
				impact.Play();
				impacts[i] = null;
				break;
			}
		}

		if(impact == null && helperScript != null)
			impact = (ParticleSystem)GameObject.Instantiate(helperScript.ImpactParticles, pos, q);

		if(impact != null)
			ParticleManager.Instance().Manage(impact);

		return impact;
	}

	/// <summary>
	/// Stores ps in the first empty slot; when all 256 are filled, the system is not cached.
	/// </summary>
	public void ReleaseImpact(ParticleSystem ps){
		for(int i = 0; i < MaxSystems; i++){
			if(impacts[i] == null){
				impacts[i] = ps;
				break;
			}
		}
	}

	/// <summary>
	/// For each fire type below FireType.Count, creates 128 Light shots, runs each shot's own
	/// Release and then caches it. Resetting the shared cursor for every type puts each batch in
	/// slots 0 to 127 of that type's array.
	/// </summary>
	public void PrePopulateLight(){
		for(int i = 0; i < (int)FireType.Count; i++){
			currentPlayerAmmoCache = 0;
			for(int j = 0; j < 128; j++){
				GameObject go = (GameObject) GameObject.Instantiate(GetBulletPrefab(null, (FireType)i, FireClass.Light), Vector3.zero, Quaternion.identity);
				CommonShotBase cs = go.GetComponent<CommonShotBase>();
				if(cs != null)
					cs.Release();

				ReleaseAmmo(go, (FireType)i, FireClass.Light);
			}
		}
	}
	/// <summary>
	/// Same as PrePopulateLight, for the Medium class.
	/// </summary>
	public void PrePopulateMedium(){
		for(int i = 0; i < (int)FireType.Count; i++){
			currentPlayerAmmoCache = 0;
			for(int j = 0; j < 128; j++){
				GameObject go = (GameObject) GameObject.Instantiate(GetBulletPrefab(null, (FireType)i, FireClass.Medium), Vector3.zero, Quaternion.identity);
				CommonShotBase cs = go.GetComponent<CommonShotBase>();
				if(cs != null)
					cs.Release();
				
				ReleaseAmmo(go, (FireType)i, FireClass.Medium);
			}
		}
	}
	/// <summary>
	/// Same as PrePopulateLight, for the Heavy class.
	/// </summary>
	public void PrePopulateHeavy(){
		for(int i = 0; i < (int)FireType.Count; i++){
			currentPlayerAmmoCache = 0;
			for(int j = 0; j < 128; j++){
				GameObject go = (GameObject) GameObject.Instantiate(GetBulletPrefab(null, (FireType)i, FireClass.Heavy), Vector3.zero, Quaternion.identity);
				CommonShotBase cs = go.GetComponent<CommonShotBase>();
				if(cs != null)
					cs.Release();
				
				ReleaseAmmo(go, (FireType)i, FireClass.Heavy);
			}
		}
	}
	/// <summary>
	/// Fills slots 0 to 127 of the Light caches for ScatterPellet and ShotgunPellet only, resetting
	/// the cursor before each batch.
	/// </summary>
	public void PrePopulatePellets(){
		currentPlayerAmmoCache = 0;
		for(int j = 0; j < 128; j++){
			GameObject go = (GameObject) GameObject.Instantiate(GetBulletPrefab(null, FireType.ScatterPellet, FireClass.Light), Vector3.zero, Quaternion.identity);
			CommonShotBase cs = go.GetComponent<CommonShotBase>();
			if(cs != null)
				cs.Release();
			
			ReleaseAmmo(go, FireType.ScatterPellet, FireClass.Light);
		}

		currentPlayerAmmoCache = 0;
		for(int j = 0; j < 128; j++){
			GameObject go = (GameObject) GameObject.Instantiate(GetBulletPrefab(null, FireType.ShotgunPellet, FireClass.Light), Vector3.zero, Quaternion.identity);
			CommonShotBase cs = go.GetComponent<CommonShotBase>();
			if(cs != null)
				cs.Release();
			
			ReleaseAmmo(go, FireType.ShotgunPellet, FireClass.Light);
		}
	}

	/// <summary>
	/// A ring store: the first 256 calls instantiate into successive slots. After that, each call
	/// reuses the slot at scatterIdx even if that explosion is still showing, restarting its
	/// ReleaseScatter before activating it. Below 45 FPS it returns null and scatterIdx does not
	/// move.
	/// </summary>
	public GameObject GetScatterExplosion(Vector3 pos, Quaternion q){
		if (FPSDisplay.FPS < 45)
			return null;

		GameObject explosion = null;

		if(scatterCount >= MaxSystems){
			explosion = scatterExplosion[scatterIdx];
			if(explosion != null){
				explosion.transform.position = pos;
				explosion.transform.rotation = q;
				explosion.GetComponent<ReleaseScatter>().Start();
				explosion.SetActive(true);
			}else{
				scatterCount++;
				explosion = (GameObject) GameObject.Instantiate(helperScript.scatterExplosion, pos, q);
				scatterExplosion[scatterIdx] = explosion;
			}
		}else{
			scatterCount++;
			explosion = (GameObject)GameObject.Instantiate(helperScript.scatterExplosion, pos, q);
			scatterExplosion[scatterIdx] = explosion;
		}
		
		scatterIdx++;
		if(scatterIdx == MaxSystems)
			scatterIdx = 0;
		
		return explosion;
	}

	/// <summary>
	/// Uses the same ring scheme as GetScatterExplosion but has no frame-rate gate, so it always
	/// returns an object. The ring's SplashDamage is configured on every call; Damage is damage
	/// times scale, so 40 and 1.5 give 60.
	/// </summary>
	public GameObject GetSplashRing(Vector3 pos, 
	                                Quaternion q,
	                                float damage,
	                                bool damagePlayer,
	                                bool damageEnemy,
	                                bool levelMult,
	                                bool damgeWall,
	                                float scale,
	                                bool tripleDamage,
	                                CreatedBy cby){

		GameObject go = null;
		bool activateSplash = false;
		if(splashCount >= MaxSystems){
			go = splashObjects[splashIdx];
			if(go != null) {
				go.transform.position = pos;
				go.transform.rotation = q;
				go.SetActive(true);
				activateSplash = true;
			} 
		} 
		
		if(go == null) {
			splashCount++;
			go = (GameObject)GameObject.Instantiate(helperScript.SplashRing, pos, q);
			splashObjects[splashIdx] = go;
		}

		SplashDamage splash = go.GetComponent<SplashDamage>();
		splash.DamageEnemy = damageEnemy;
		splash.DamagePlayer = damagePlayer;
		splash.UseLevelMultiplier = levelMult;
		splash.damageWall = damgeWall;
		splash.TripleBlockerDamage = tripleDamage;
		splash.CreatedBy = cby;
		splash.Damage = damage * scale;
		splash.ManagedObject = true;

		// Start is called explicitly only on a reused ring, and after the fields above are set, so
		// it restarts with this call's settings.
		if(activateSplash)
			splash.Start();

		splashIdx++;
		if(splashIdx == MaxSystems)
			splashIdx = 0;

		return go;

	}

	/// <summary>
	/// Only deactivates; the object stays in its ring slot and is reused when splashIdx comes round
	/// to it.
	/// </summary>
	public void ReleaseSplash(GameObject go){
		go.SetActive(false);
	}

	/// <summary>
	/// Only deactivates; the explosion stays in its ring slot for later reuse.
	/// </summary>
	public void ReleaseScatterExplosion(GameObject go){
		go.SetActive(false);
	}

	/// <summary>
	/// Fires with the player's current fire type and class from PlayerManager.
	/// </summary>
	public GameObject GetAmmo(GameObject turret, Vector3 pos, Quaternion q){

		FireType ft = PlayerManager.Instance.GetCurrentFireType();
		FireClass fc = PlayerManager.Instance.GetCurrentFireClass();

		return GetAmmo(turret, pos, q, ft, fc);
	}

	/// <summary>
	/// Grenade, Scatter, Shotgun and StickyGrenade are capped at SemiDouble and Lightning at
	/// Double; every other value, including unlisted ones, gives Full.
	/// </summary>
	public FireRate MaxFireRate(FireType ft){
		switch(ft){
		case FireType.Basic:
		case FireType.Smart:	
		case FireType.Shielded:
		case FireType.Plasma:
		case FireType.FireBall:
		case FireType.Slug:
		case FireType.Uranium:
			return FireRate.Full;
		case FireType.Grenade:
		case FireType.Scatter:
		case FireType.Shotgun:
		case FireType.StickyGrenade:
			return FireRate.SemiDouble;
		case FireType.Lightning:
			return FireRate.Double;
		default:
			return FireRate.Full;
		}
	}

	/// <summary>
	/// Returns false only for Grenade, Scatter, Lightning, Shotgun and StickyGrenade; all other
	/// values, including unlisted ones, return true.
	/// </summary>
	public bool AllowTripleShot(FireType ft){
		switch(ft){
		case FireType.Basic:
		case FireType.Smart:	
		case FireType.Shielded:
		case FireType.Plasma:
		case FireType.FireBall:
		case FireType.Slug:
		case FireType.Uranium:
			return true;
		case FireType.Grenade:
		case FireType.Scatter:
		case FireType.Lightning:
		case FireType.Shotgun:
		case FireType.StickyGrenade:
			return false;
		default:
			return true;
		}
	}

	/// <summary>
	/// With triple shot active, spawns two extra shots at the same spot and pushes them sideways
	/// with a force of 150 along plus and minus transform.right. It then returns a third shot with
	/// no push, and only that one reaches the caller. The check uses the player's current fire
	/// type, not t.
	/// </summary>
	public GameObject GetAmmo(GameObject turret, Vector3 pos, Quaternion q, FireType t, FireClass fc){
		if(PlayerManager.Instance.HasTripleShot && Instance.AllowTripleShot(PlayerManager.Instance.GetCurrentFireType())){
			GameObject go = null;
			go = GetAmmoInternal(turret, pos, q, t, fc);
			Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
			if(rb != null){
				rb.AddForce(go.transform.right * 150);
			}
			
			go = GetAmmoInternal(turret, pos, q, t, fc);
			rb = go.GetComponent<Rigidbody2D>();
			if(rb != null){
				rb.AddForce(go.transform.right * -150);
			}
		}
		return GetAmmoInternal(turret, pos, q, t, fc);
	}
	/// <summary>
	/// Scans the cache from slot 0 and takes the first inactive object, which is activated, placed,
	/// restarted through CommonShotBase.Start and removed from its slot. On a miss it instantiates
	/// a new shot. For every type but Lightning it also instantiates a spare that is released
	/// straight into the cache, so the next fetch can hit.
	/// </summary>
	public GameObject GetAmmoInternal(GameObject turret, Vector3 pos, Quaternion q, FireType ft, FireClass fc){
		// Both fetch paths lock the same singleton, so player and enemy fetches do not run at the
		// same time.
		lock (instance){
			GameObject[] ammoArray = playerAmmo[ft][fc];
			GameObject gameObjectToReturn = null;
			for(int i = 0; i < MaxCacheCount; i++){
				gameObjectToReturn = ammoArray[i];

				//if it's active then null it, some of the WeaponRelease calls were doing this
				if(gameObjectToReturn != null && gameObjectToReturn.activeSelf) {
					ammoArray[i] = null;
					gameObjectToReturn = null; 
				}

				if(gameObjectToReturn != null){
					gameObjectToReturn.SetActive(true);
					gameObjectToReturn.transform.position = pos;
					gameObjectToReturn.transform.rotation = q;
					
					CommonShotBase cs = gameObjectToReturn.GetComponent<CommonShotBase>();
					if(cs != null)
						cs.Start();
					
					// Emptying the slot gives the object to the caller until ReleaseAmmo stores it
					// again.
					ammoArray[i] = null;
		            break;
				}
			}
			
            if(gameObjectToReturn == null){
				gameObjectToReturn = (GameObject)GameObject.Instantiate(GetBulletPrefab(turret, ft, fc), pos, q);
				if(ft != FireType.Lightning){
					GameObject go = (GameObject)GameObject.Instantiate(GetBulletPrefab(turret, ft, fc), pos, q);
					CommonShotBase cs = go.GetComponent<CommonShotBase>();
					if(cs != null)
						cs.Release();

					ReleaseAmmo(go, ft, fc);
				}
			}
			
			// Lightning shots are told which turret fired them, whether reused or new.
			if(gameObjectToReturn != null && ft == FireType.Lightning){
				LightningBulletScript lighting = gameObjectToReturn.GetComponent<LightningBulletScript>();
				if(lighting != null)
					lighting.turret = turret;
			}

            return gameObjectToReturn;
		}
	}

	public GameObject GetAmmo(GameObject turret, Vector3 pos, Quaternion q, EnemyFireType t){
		return GetAmmoInternal(turret, pos, q, t);
	}
	/// <summary>
	/// Runs the same scan as the player path on the enemy cache, but a miss instantiates only the
	/// returned shot, with no spare. enemyAmmo must already be built by InitializeEnemyAmmo or
	/// ClearAmmo.
	/// </summary>
	public GameObject GetAmmoInternal(GameObject turret, Vector3 pos, Quaternion q, EnemyFireType ft){
		lock (instance){
			GameObject[] ammoArray = enemyAmmo[ft];
			GameObject gameObjectToReturn = null;
			for(int i = 0; i < MaxCacheCount; i++){
				gameObjectToReturn = ammoArray[i];
				
				if(gameObjectToReturn != null && gameObjectToReturn.activeSelf) {
					ammoArray[i] = null;
					gameObjectToReturn = null; 
				}
				
				if(gameObjectToReturn != null){
					gameObjectToReturn.SetActive(true);
					gameObjectToReturn.transform.position = pos;
					gameObjectToReturn.transform.rotation = q;
					
					CommonShotBase cs = gameObjectToReturn.GetComponent<CommonShotBase>();
					if(cs != null)
						cs.Start();
					
					ammoArray[i] = null;
					break;
				}
			}
			
			if(gameObjectToReturn == null){
				gameObjectToReturn = (GameObject)GameObject.Instantiate(GetBulletPrefab(turret, ft), pos, q);
			}
			
			if(gameObjectToReturn != null && ft == EnemyFireType.Lightning){
				LightningBulletScript lighting = gameObjectToReturn.GetComponent<LightningBulletScript>();
				if(lighting != null)
					lighting.turret = turret;
			}
			
			return gameObjectToReturn;
		}		
	}

	/// <summary>
	/// Deactivates the shot, writes it at the cursor and advances the cursor, wrapping 255 to 0.
	/// The cursor is shared by all fire types and classes, and the write replaces whatever that
	/// slot held. With the cursor at 5, releasing a Light Basic shot fills
	/// playerAmmo[Basic][Light][5], and the next release of any type goes to slot 6.
	/// </summary>
	public void ReleaseAmmo(GameObject ammo, FireType ft, FireClass fc){
		ammo.SetActive(false);
		playerAmmo[ft][fc][currentPlayerAmmoCache] = ammo;
		currentPlayerAmmoCache++;
		if(currentPlayerAmmoCache == MaxCacheCount)
			currentPlayerAmmoCache = 0;
	}

	/// <summary>
	/// Works like the player release but with its own cursor; if the enemy cache has not been
	/// built, the shot is only deactivated.
	/// </summary>
	public void ReleaseAmmo(GameObject ammo, EnemyFireType ft, FireClass fc){
		ammo.SetActive(false);
		if(enemyAmmo != null){
		enemyAmmo[ft][currentEnemyAmmoCache] = ammo;
		currentEnemyAmmoCache++;
		if(currentEnemyAmmoCache == MaxCacheCount)
			currentEnemyAmmoCache = 0;
		}
	}

	/// <summary>
	/// Arrays of released shots for each type and class; a null slot means empty.
	/// </summary>
	Dictionary<FireType, Dictionary<FireClass, GameObject[]>> playerAmmo;
	Dictionary<EnemyFireType, GameObject[]> enemyAmmo;
	/// <summary>
	/// Indexed by fire type, then fire class.
	/// </summary>
	GameObject[,] playerAmmoPrefabs;	//array of prototypes
	GameObject[] enemyAmmoPrefabs;
	
	GameObject[] splashObjects = new GameObject[MaxSystems];
	/// <summary>
	/// Release cursors into the player and enemy caches; each wraps at MaxCacheCount.
	/// </summary>
	int currentPlayerAmmoCache;
	int currentEnemyAmmoCache;

	/// <summary>
	/// splashCount counts the rings created and splashIdx is the next slot, wrapping at MaxSystems;
	/// scatterCount and scatterIdx do the same for scatter explosions.
	/// </summary>
	int splashCount;
	int splashIdx;
	GameObject[] scatterExplosion = new GameObject[MaxSystems];
	int scatterCount;
	int scatterIdx;
	/// <summary>
	/// Idle impact systems, each stored in the first empty slot.
	/// </summary>
	ParticleSystem[] impacts = new ParticleSystem[MaxSystems];
	/// <summary>
	/// Capacity of the impact, scatter explosion and splash ring stores.
	/// </summary>
	const int MaxSystems = 256;
}
