/*
 * Acts as the per-scene hub that other components can reach through the static reference set in
 * Awake. It tracks whether the round is still playing (isClear, isOver, isPaused), holds the
 * inventory and the item placement points, and runs the end-of-round sequences. The GameOver
 * coroutine chains screen fades, sounds and monster animation, then hands off to the static
 * LoadScene coroutine, which isLoadingScene guards so a second load request exits at once. Awake
 * also starts SetNearCollider, which keeps only colliders near the player enabled. Static helpers
 * spawn prefabs from Resources and persist the purchase flag through ES2.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Manager : MonoBehaviour {

   /// <summary>
   /// Set by Awake to the most recent Manager; static helpers such as SetInfoText and LoadScene
   /// check it for a live object before reading it.
   /// </summary>
   [System.NonSerialized]
   public static Manager reference;

   [System.NonSerialized]
   public static FadeIn fadeIn;

   [System.NonSerialized]
   public static InfoText infoText;

   /// <summary>
   /// Read by ShowAds; set by OnSurvivorPackPurchased and restored from disk by LoadSaveFile.
   /// </summary>
   [System.NonSerialized]
   public static bool hasSurvivorPack = false;

   /// <summary>
   /// Tag under which ES2 stores the purchase flag inside save.txt.
   /// </summary>
   [System.NonSerialized]
   public static string filenameSurvivor = "SurvivorPack";

   [System.NonSerialized]
   public static bool isDesktop = false;

   [System.NonSerialized]
   public static bool testEnding = false;

   /// <summary>
   /// IsPlaying is true only while both isClear and isOver are false; GameClear sets isClear,
   /// GameOver sets isOver, and neither is reset here.
   /// </summary>
   [HideInInspector]
   public bool isClear;

   [HideInInspector]
   public bool isOver;

   /// <summary>
   /// Filled once by SetNearCollider; collidersT[i] is the transform of colliders[i], cached in a
   /// parallel array for the once-per-second distance loop.
   /// </summary>
   [HideInInspector]
   public Collider[] colliders;

   [HideInInspector]
   public Transform[] collidersT;

   [HideInInspector]
   public ThirdPersonCamera user;

   [HideInInspector]
   public Controller controller;

   [HideInInspector]
   public DPad dpad;

   [HideInInspector]
   public RPad rpad;

   [HideInInspector]
   public Button1 button1;

   [HideInInspector]
   public ButtonMenu buttonMenu;

   [HideInInspector]
   public ButtonPause buttonPause;

   [HideInInspector]
   public bool isPaused;

   [HideInInspector]
   public GUILayer UILayer;

   /// <summary>
   /// Built by SetItemPlacement only in Game scenes and null otherwise, so RandomPlacement and
   /// FarReplacement rely on a Game scene.
   /// </summary>
   [HideInInspector]
   public ItemPlacement[] itemPlacement;

   [HideInInspector]
   public List<Item> inventory = new List<Item>();

   [HideInInspector]
   public bool isEndingFinished;

   public SceneType type;

   public GameObject guiRoot;

   public Monster monster;

   public AudioSource shutter;

   public AudioSource footstepDirt;

   public AudioSource pickup;

   public AudioSource keyOpen;

   public AudioSource manAttack;

   public AudioSource[] manLaugh;

   public AudioSource bgLoop;

   public Transform firstFloorCenter;

   public AudioSource childGameOver;

   public Light lighter;

   public AudioSource lighterOpen;

   public AudioSource lighterStart;

   [System.NonSerialized]
   public static string version = "1.3";

   [System.NonSerialized]
   public static Everyplaypb everyplaypb;

   /// <summary>
   /// Index in colliders of the collider tagged Terrain, which SetNearCollider never toggles; if
   /// several carry the tag, the last one wins.
   /// </summary>
   private int terrainIndex;

   /// <summary>
   /// Once StopManLaugh sets this, StartManLaugh starts no new clips; nothing here clears it.
   /// </summary>
   private bool hasStoppedManLaugh = false;

   /// <summary>
   /// Set only after StartRecording actually starts a recording, so StopRecording opens the video
   /// editor at most once per recording.
   /// </summary>
   private bool editOnStopRecording = false;

   // Used to lock scene loading when the loading is already in progress
   [System.NonSerialized]
   public static bool isLoadingScene;

   public virtual bool IsMenu() {
      return type == SceneType.Menu;
   }

   public virtual bool IsGame() {
      return type == SceneType.Game;
   }

   public virtual bool IsEnding() {
      return type == SceneType.Ending;
   }

   /// <summary>
   /// Marks the pack as owned for this run and writes it to the save file so LoadSaveFile restores
   /// it next time.
   /// </summary>
   public static void OnSurvivorPackPurchased() {
      hasSurvivorPack = true;

      SaveSurvivorPack(true);
   }

   public virtual void Awake() {
      reference = this;

      StartCoroutine_Auto(SetNearCollider());

      // Seeds Unity's generator from the clock ticks; the cast to int keeps the low 32 bits, so
      // placements and laughs differ between runs.
      UnityEngine.Random.seed = (int) System.DateTime.Now.Ticks;

      if (IsGame()) SetItemPlacement();
   }

   public static void AppMainPage() {
      Application.OpenURL(AppMainPageAddress());
   }

   public static string AppMainPageAddress() {
      return "https://play.google.com/store/apps/details?id=" +
          "com.fentatix.thefairman";
   }

   /// <summary>
   /// Wraps the transform of each object tagged Placement in a new ItemPlacement; with no tagged
   /// objects the array is empty.
   /// </summary>
   public virtual void SetItemPlacement() {
      GameObject[] placementObject = GameObject.FindGameObjectsWithTag(
          "Placement");
      itemPlacement = new ItemPlacement[placementObject.Length];
      for (int i = 0; i < placementObject.Length; ++i) {
         itemPlacement[i] = new ItemPlacement(placementObject[i].transform);
      }
   }

   /// <summary>
   /// Picks a random start index and direction, then steps one slot at a time, wrapping at either
   /// end, until it reaches a placement whose used flag is false. The start slot itself is checked
   /// last. Example with 4 slots, start 3 and plus true: it checks 0, 1, 2, then 3.
   /// </summary>
   public virtual ItemPlacement RandomPlacement() {
      bool plus = Random.Range(0, 2) == 0;
      int i = Random.Range(0, itemPlacement.Length);
      while (true) {
        if (plus) {
          if (++i >= itemPlacement.Length) i = 0;
        }
        else if (--i < 0) i = itemPlacement.Length - 1;
        if (!itemPlacement[i].used) break;
      }
      return itemPlacement[i];
   }

   /// <summary>
   /// Returns the placement farthest from point, skipping null entries and those whose transform is
   /// gone. Comparing squared distances avoids square roots. Example: with distances 3, 8 and 5, it
   /// switches to the second (9 &lt; 64) and keeps it (64 is not less than 25).
   /// </summary>
   public virtual ItemPlacement FarReplacement(Vector3 point) {
      // Seeds the search with the first live placement; a null result means none is left.
      ItemPlacement ip = null;
      int i = 0;
      while (i < itemPlacement.Length) {
        ip = itemPlacement[i];
        if (ip != null && ip.t) break;
        ip = null;
        ++i;
      }
      if (ip != null) {
        for (var j = i + 1; j < itemPlacement.Length; ++j) {
          if (itemPlacement[j] != null && itemPlacement[j].t &&
             (ip.t.position - point).sqrMagnitude <
             (itemPlacement[j].t.position - point).sqrMagnitude) {
             ip = itemPlacement[j];
          }
        }
      }
      return ip;
   }

   /// <summary>
   /// Duplicates are not checked, so adding the same item twice lists it twice.
   /// </summary>
   public virtual void Collect(Item item) {
      pickup.Play();

      inventory.Add(item);
   }

   /// <summary>
   /// Uses only the first item, in inventory order, that passes CanUseItem. It marks that item used
   /// so it cannot be reused and starts the monster's delayed hide. If no item passes, nothing
   /// happens.
   /// </summary>
   public virtual void UseItem() {
      for (int i = 0; i < inventory.Count; ++i) {
         if (CanUseItem(i)) {
            inventory[i].used = true;
            monster.OnHideEnterDelayed();
            break;
         }
      }
   }

   /// <summary>
   /// i must be a valid inventory index; because the checks run in order, the monster and camera
   /// are consulted only for an unused, usable item while the round is playing.
   /// </summary>
   public virtual bool CanUseItem(int i) {
      // If the item cannot be used, return false
      if (!inventory[i].usable) return false;

      // If the item has already been used, return false
      if (inventory[i].used) return false;

      // If the game is over, return false
      if (!IsPlaying()) return false;

      // If the monster is not chasing right now, return false
      if (!monster.IsChasing()) return false;

      // If the player is not in same view with the monster, return false
      if (!user.hasForceRotated) return false;

      return true;
   }

   public virtual bool IsPlaying() {
      return !isClear && !isOver;
   }

   /// <summary>
   /// True if any entry has type Key, whether or not it has been used.
   /// </summary>
   public virtual bool HasKey() {
      for (int i = 0; i < inventory.Count; ++i) {
        if (inventory[i].type == ItemType.Key) return true;
      }
      return false;
   }

   public virtual int TotalItemCount() {
      return 5;
   }

   /// <summary>
   /// Casts straight down from 100000 units above pos, so the hit is the highest collider in that
   /// x/z column, not necessarily the one just under pos; on a miss the returned struct is default
   /// with a null collider.
   /// </summary>
   public virtual RaycastHit RaycastGround(Vector3 pos) {
      RaycastHit hit;
      Physics.Raycast(pos + Vector3.up * 100000, Vector3.up * -1, out hit,
          Mathf.Infinity);
      return hit;
   }

   /// <summary>
   /// to is passed as a direction, not an end point, and layer is used as a layer mask.
   /// </summary>
   public virtual RaycastHit Raycast(Vector3 from, Vector3 to, int layer) {
      RaycastHit hit;
      Physics.Raycast(from, to, out hit, Mathf.Infinity, layer);
      return hit;
   }

   public virtual RaycastHit Raycast(Ray ray, int layer) {
      RaycastHit hit;
      Physics.Raycast(ray, out hit, Mathf.Infinity, layer);
      return hit;
   }

   /// <summary>
   /// Creates the Everyplaypb object from its Resources prefab on first use, or again after Unity
   /// has destroyed it (Unity's bool check treats destroyed objects as false), and caches it in the
   /// static field.
   /// </summary>
   public static Everyplaypb Everyplay() {
      if (!everyplaypb) {
         everyplaypb = ((GameObject) GameObject.Instantiate(Resources.Load("Everyplaypb",
             typeof(GameObject)),
             Vector3.zero, Quaternion.identity)).GetComponent(typeof(Everyplaypb)) as Everyplaypb;
      }
      return everyplaypb;
   }

   /// <summary>
   /// Snapshots every active collider once, then waits until user is assigned. After that, once per
   /// second it enables each collider within 50 units of the player (2500 is 50 squared) and
   /// disables the rest. Colliders created later are not in the snapshot; destroyed ones are
   /// skipped by the collidersT[i] check.
   /// </summary>
   public virtual IEnumerator SetNearCollider() {
      colliders = GameObject.FindObjectsOfType(typeof(Collider)) as Collider[];
      collidersT = new Transform[colliders.Length];
      for (var i = 0; i < colliders.Length; ++i) {
        collidersT[i] = colliders[i].transform;
        if (colliders[i].CompareTag("Terrain")) terrainIndex = i;
      }

      while (!user) yield return 0;
      while (true) {
        for (var i = 0; i < colliders.Length; ++i) {
          if (collidersT[i] && i != terrainIndex) {
             colliders[i].enabled = ((user.t.position -
                collidersT[i].position).sqrMagnitude < 2500);
          }
        }
        yield return new WaitForSeconds(1);
      }
   }

   /// <summary>
   /// Drops the height so distances and angles are measured on the ground plane.
   /// </summary>
   public static Vector3 Vector2D(Vector3 vector) {
      return new Vector3(vector.x, 0, vector.z);
   }

   /// <summary>
   /// Unlike IsPlaying, this ignores isClear, so control continues after a clear but stops while
   /// paused or after a game over.
   /// </summary>
   public virtual bool CanControl() {
      return !isPaused && !isOver;
   }

   /// <summary>
   /// A clear after the round has ended, including a second clear, is ignored; otherwise it stops
   /// the music and switches the monster to its farewell state.
   /// </summary>
   public virtual void GameClear() {
      if (!IsPlaying()) return;
      isClear = true;
      print("Game clear");
      keyOpen.Play();
      bgLoop.Stop();

      monster.OnFarewellEnter();
   }

   /// <summary>
   /// A non-forced call is ignored once the round has ended. Each step waits for its fade to fully
   /// cover the screen. The sequence is: instant cover, the message, the child sound after 1 s, the
   /// monster attack after 4 s more, removal of the cover after 0.5 s, the attack sound, and then a
   /// second cover destroyed on the next scene load. It ends with an ad and a load of Menu.
   /// </summary>
   public virtual IEnumerator GameOver(bool forced, string message) {
      if (!forced && !IsPlaying()) yield break;
      isOver = true;

      print("Game over");
      bgLoop.Stop();
      StopManLaugh();
      lighter.enabled = true;

      guiRoot.SetActive(false);
      FadeIn fadeIn = SetFadeIn(3, true);

      while (!fadeIn.hasCovered) yield return null;

      SetInfoText(true, message, Color.white, true, 1, 2);
      yield return new WaitForSeconds(1);

      childGameOver.Play();
      yield return new WaitForSeconds(4);

      monster.OnAttackEnter();
      yield return new WaitForSeconds(.5f);

      fadeIn.Destroy();
      manAttack.Play();
      yield return new WaitForSeconds(1);

      fadeIn = SetFadeIn(3, true);
      fadeIn.destroyOnNewSceneLoad = true;

      while (!fadeIn.hasCovered) yield return null;

      // ShowAds returns early for pack owners and on desktop.
      ShowAds();
      StartCoroutine_Auto(LoadScene(true, "Menu", 3));
   }

   /// <summary>
   /// Each frame, starts one random clip when none is playing, so clips play back to back without
   /// overlapping; after StopManLaugh the loop keeps running but plays nothing.
   /// </summary>
   public virtual IEnumerator StartManLaugh() {
      while (true) {
        if (!hasStoppedManLaugh && !IsManLaughPlaying()) {
          manLaugh[Random.Range(0, manLaugh.Length)].Play();
        }
        yield return 0;
      }
   }

   public virtual void StopManLaugh() {
      hasStoppedManLaugh = true;
      for (var i = 0; i < manLaugh.Length; ++i) manLaugh[i].Stop();
   }

   /// <summary>
   /// True if at least one clip is playing; the loop does not stop early.
   /// </summary>
   public virtual bool IsManLaughPlaying() {
      bool flag = false;
      for (var i = 0; i < manLaugh.Length; ++i) {
        if (manLaugh[i].isPlaying) flag = true;
      }
      return flag;
   }

   /// <summary>
   /// Skipped on desktop. Starts the face camera and waits frame by frame until it reports running,
   /// then starts recording and flags the recording for editing on stop.
   /// </summary>
   public virtual IEnumerator StartRecording() {
      if (isDesktop) yield break;

      Everyplay().StartFaceCam();
      while (!Everyplay().IsFaceCamRunning()) yield return null;

      Everyplay().StartRecording();
      editOnStopRecording = true;
   }

   /// <summary>
   /// Stops recording and the face camera with a score of 0; the editor opens only if
   /// StartRecording finished since the last stop.
   /// </summary>
   public virtual void StopRecording() {
      if (isDesktop) return;

      Everyplay().AddMetadata("score", "0");
      Everyplay().StopRecording();
      Everyplay().StopFaceCam();
      if (editOnStopRecording) {
        editOnStopRecording = false;
        Everyplay().EditVideo();
      }
   }

   public virtual void PauseRecording() {
      if (isDesktop) return;

      Everyplay().PauseRecording();
   }

   public virtual void ResumeRecording() {
      if (isDesktop) return;

      Everyplay().ResumeRecording();
   }

   /// <summary>
   /// Returns a ground-plane point with x and z each in [-range, range]; the float Random.Range
   /// includes both ends.
   /// </summary>
   public virtual Vector3 GetRandomPos(float range) {
      return new Vector3(Random.Range(-range, range), 0,
          Random.Range(-range, range));
   }

   public static bool IsMobile() {
      return Application.isMobilePlatform;
   }

   /// <summary>
   /// UI scale: 1 for screens narrower than 960 pixels, 2 otherwise.
   /// </summary>
   public static int UIFactor() {
      return Screen.width < 960 ? 1 : 2;
   }

   /// <summary>
   /// With y up in Unity's left-handed frame, a negative cross y means b lies to the left of a seen
   /// from above; forward (0,0,1) and b (-1,0,0) give y = -1, so true.
   /// </summary>
   public virtual bool IsVectorLeft(Vector3 a, Vector3 b) {
      return Vector3.Cross(a, b).y < 0;
   }

   /// <summary>
   /// Signs the unsigned 0 to 180 angle from Vector3.Angle by the cross product's y, as in
   /// IsVectorLeft; forward to left gives -90.
   /// </summary>
   public virtual float GetAngleDotCrossed(Vector3 a, Vector3 b) {
      var angle = Vector3.Angle(a, b);
      var cross = Vector3.Cross(a, b);
      if (cross.y < 0) angle = -angle;
      print(cross);
      return angle;
   }

   public virtual Vector3 GetVectorRotatedAround(Vector3 vector, float angle,
       Vector3 axis) {
      return Quaternion.AngleAxis(angle, axis) * vector;
   }

   /// <summary>
   /// Positive angles turn clockwise seen from above, (0,0,1) by 90 gives about (1,0,0), the
   /// opposite sense to GetVectorRotated.
   /// </summary>
   public virtual Vector3 GetVectorRotatedAlongY(Vector3 vector, float angle) {
      return Quaternion.Euler(0, angle, 0) * vector;
   }

   public virtual Vector3 GetVectorRotated(Vector3 vector, float angle) {
      // Rotates in the XZ plane around the origin and leaves y unchanged; for (1,0,0) at 90
      // degrees the result is about (0,0,1).
      var rho = Mathf.Sqrt(vector.x * vector.x + vector.z * vector.z);
      var theta = Mathf.Atan2(vector.z, vector.x);
      var radian = angle * Mathf.Deg2Rad;

      vector.x = rho * Mathf.Cos(theta + radian);
      vector.z = rho * Mathf.Sin(theta + radian);
      return vector;
   }

   /// <summary>
   /// Ignored after game over and while the static fadeIn field holds a live object. Pausing
   /// freezes time (timeScale 0) and all audio, swaps the menu button for the pause button, hides
   /// both pads and pauses recording; unpausing resumes recording.
   /// </summary>
   public virtual void Pause(bool val) {
      if (isOver || fadeIn) return;

      isPaused = val;

      AudioListener.pause = isPaused;
      Time.timeScale = isPaused ? 0 : 1;

      buttonMenu.gameObject.SetActive(!isPaused); // Hide menu button in pause
      buttonPause.SetActive(isPaused);
      if (isPaused) {
        dpad.Hide();
        rpad.Hide();

        PauseRecording();
      }
      else ResumeRecording();
   }

   /// <summary>
   /// Each call spawns a new InfoText. Non-forced messages are dropped once the current game is
   /// over; with no live reference they are always shown.
   /// </summary>
   public static void SetInfoText(bool forced, string message, Color color,
       bool fade, float fadeSpeed, float fadeStaySec) {
      if (!forced && reference && reference.isOver) return;

      var infoText = ((GameObject) GameObject.Instantiate(Resources.Load("InfoText",
          typeof(GameObject)), Vector3.zero,
          Quaternion.identity)).GetComponent(typeof(InfoText)) as InfoText;
      infoText.Init(message, color, fade, fadeSpeed, fadeStaySec);
   }

   // If set to instant cover, fade screen goes to cover instantly instead of
   // fading
   public static FadeIn SetFadeIn(float second, bool instantCover) {
      // Each call creates a separate FadeIn; callers poll its hasCovered to know when the screen
      // is fully covered.
      var fd = ((GameObject) GameObject.Instantiate(Resources.Load("FadeIn",
          typeof(GameObject)), Vector3.zero,
          Quaternion.identity)).GetComponent(typeof(FadeIn)) as FadeIn;
      return fd.Init(second, instantCover);
   }

   /// <summary>
   /// A call while isLoadingScene is set exits at once. delay is the fade duration. It waits for
   /// the cover, stops recording in Game scenes, waits one more second and loads the scene; the
   /// fade is marked to fade out after the new scene loads.
   /// </summary>
   public static IEnumerator LoadScene(bool instantCover, string scene,
       float delay) {
      if (isLoadingScene) yield break;
      isLoadingScene = true;

      FadeIn fadeIn = SetFadeIn(delay, instantCover);
      fadeIn.fadeoutOnNewSceneLoad = true;
      while (!fadeIn.hasCovered) yield return null;

      if (reference && reference.IsGame()) reference.StopRecording();
      yield return new WaitForSeconds(1);

      Application.LoadLevel(scene);

      // The static lock survives the scene load, so clearing it here allows the next load.
      isLoadingScene = false;
   }

   /// <summary>
   /// Same direction convention as the layered overload, against all layers.
   /// </summary>
   public virtual RaycastHit Raycast(Vector3 from, Vector3 to) {
      RaycastHit hit;
      Physics.Raycast(from, to, out hit, Mathf.Infinity);
      return hit;
   }

   /// <summary>
   /// range caps the ray length.
   /// </summary>
   public virtual RaycastHit Raycast(Vector3 from, Vector3 to, float range) {
      RaycastHit hit;
      Physics.Raycast(from, to, out hit, range);
      return hit;
   }

   public static void ShowAds() {
      if (!hasSurvivorPack && !isDesktop)
        GameObject.Find("AdMobpb(Clone)").SendMessage("ShowInterstitial");
   }

   /// <summary>
   /// Finds the social object by its clone name and sends it the store address.
   /// </summary>
   public static void Share() {
      GameObject.Find("Socialpb(Clone)").SendMessage("Share",
         AppMainPageAddress());
   }

   /// <summary>
   /// Overwrites hasSurvivorPack only when the tagged entry exists, so a missing save leaves the
   /// current value.
   /// </summary>
   public static void LoadSaveFile() {
      if (ES2.Exists("save.txt?tag=" + filenameSurvivor)) {
        hasSurvivorPack = ES2.Load<bool>("save.txt?tag=" + filenameSurvivor);
      }
   }

   public static void SaveSurvivorPack(bool flag) {
      ES2.Save(flag, "save.txt?tag="+ filenameSurvivor);
   }

   /// <summary>
   /// Compares the current GUI event with a Return key event; Event.current is set only during GUI
   /// callbacks.
   /// </summary>
   public static bool IsKeyCodeEnter() {
      return Event.current.Equals(Event.KeyboardEvent("return"));
   }

   /// <summary>
   /// True only when collider is the player's CharacterController.
   /// </summary>
   public virtual bool IsColliderUser(Collider collider) {
      return collider == controller.characterController;
   }
}
