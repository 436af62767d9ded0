/*
 * Drives one player's on-screen HUD. Start finds or creates a canvas named after this object,
 * caches its child widgets and chooses the camera it renders through. The rest reacts to messages
 * sent to this GameObject, such as ammo, health, objective, pickup, damage and death updates, and
 * most of these do nothing while the component is disabled. Every frame the reticle is tinted by
 * the faction of whatever lies straight ahead. Queued texts pop up through three lists, one per
 * size, and coroutines share a Printing flag per size so only one text of that size is shown at a
 * time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class HUDTextElement
{
	/// <summary>
	/// Holds a TextType cast to byte, and OnAddTextElement compares it against the int value of
	/// each TextType to choose a list.
	/// </summary>
	public byte		Type;
	public string	Text;
	public Vector4	Color;
	public int		Priority;
	
	public HUDTextElement ( TextType type, string text, Vector4 color, int priority ){
		Type = (byte)type;
		Text = text;
		Color = color;
		Priority = priority;
	}
}

public class HUDScript : MonoBehaviour
{
	[SerializeField]
	public GameObject HUDPrefab;
	public GameObject HUDCanvas;
		
	/// <summary>
	/// First-in first-out queues, one per text size; the RunThrough coroutines always display and
	/// remove index 0.
	/// </summary>
	private List<HUDTextElement> BigTexts = new List<HUDTextElement>();
	private List<HUDTextElement> MedTexts = new List<HUDTextElement>();
	private List<HUDTextElement> MiniTexts = new List<HUDTextElement>();
	
	private Text AmmoText;
	private Text HealthBar;
	private Slider ObjectiveIndicator;
	private Text EnemiesRemain;
	/// <summary>
	/// Static, so it is shared by every HUDScript; the label is only rewritten from it when
	/// UpdateEnemiesRemaining runs, which Start does once.
	/// </summary>
	public static int EnemiesRemaining = 0;
	private GameObject Reticle;
	private Faction MyFaction;
	
	private GameObject PrimaryWeapon;
	private GameObject SecondaryWeapon;
	
	private GameObject PrimaryElement;
	private GameObject SecondaryElement;
	
	private GameObject PrimaryBackdrop;
	private GameObject SecondaryBackdrop;
	
	private GameObject PrimaryRarity;
	private GameObject SecondaryRarity;
	
	private Image Sheen;
	private Image SheenRed;
	
	private AudioSource _AudioSource;

	private Color currColor = new Color(1f, 1f, 1f, 1f);
	private Color redColor = new Color(1f, 0f, 0f, 0.6f);
	/// <summary>
	/// Backdrop color read from the prefab in Start, used to restore a backdrop when its weapon
	/// slot is filled again after being cleared.
	/// </summary>
	private Color OGBackColor;

	[SerializeField]
	public Color neutralColor = new Color(1f, 1f, 1f, 1f);
	[SerializeField]
	public Color allyColor = new Color(0f, 1f, 0f, 1f);
	[SerializeField]
	public Color enemyColor = new Color(1f, 0f, 0f, 1f);
	
	GameObject CurrGun;
	
	Color StartBigTextStartColor;
	Color StartMedTextStartColor;
	Color CurrBigTextColor;
	Color CurrMedTextColor;
	
	float StartTextFadeTimer = 0.0f;
	float StartTextFadeTime = 1;
	
	Color CurrSheenColor;
	Color StartSheenColor;
	float StartSheenFadeTimer;
	float StartSheenFadeTime = 1;
	
	bool Running = false;
	/// <summary>
	/// Act as per-size locks: a display coroutine sets one to true before its first yield, and
	/// waiting RunThrough coroutines loop until it is false again.
	/// </summary>
	bool PrintingBig = false;
	bool PrintingMed = false;
	bool PrintingMini = false;
	
	IEnumerator RunThroughListsCo;
	
	GameObject World;

	// Use this for initialization
	void Start ()
	{
		// Reuses a canvas that already exists under this object's name plus "HUDnew", so an object
		// named Player1 looks for Player1HUDnew and only instantiates the prefab when none is
		// found.
		if( GameObject.Find ( name + "HUDnew" ) == null ){
			HUDCanvas = Instantiate ( HUDPrefab );
			HUDCanvas.name = name + "HUDnew";
		}else {
			HUDCanvas = GameObject.Find ( name + "HUDnew" );
		}
		World = GameObject.Find ("World");
		// Each of these named children must exist under the canvas; Find returns null for a
		// missing name and the next member access throws, which stops the rest of Start.
		Reticle = HUDCanvas.transform.FindChild("Reticle").gameObject;
		AmmoText = HUDCanvas.transform.FindChild("AmmoText").GetComponent<Text>();
		EnemiesRemain = HUDCanvas.transform.FindChild("EnemiesRemain").GetComponent<Text>();
		Sheen = HUDCanvas.transform.FindChild("FaceSheen").GetComponent<Image>();
		SheenRed = HUDCanvas.transform.FindChild("FaceSheenRed").GetComponent<Image>();
		
		HealthBar = HUDCanvas.transform.FindChild("HealthBar").GetComponent<Text>();
		ObjectiveIndicator = HUDCanvas.transform.FindChild("ObjectiveIndicator").GetComponent<Slider>();
		
		SecondaryWeapon = HUDCanvas.transform.FindChild("SecondarySlot").gameObject;
		PrimaryWeapon = HUDCanvas.transform.FindChild("PrimarySlot").gameObject;
		
		SecondaryElement = HUDCanvas.transform.FindChild("SecondaryElement").gameObject;
		PrimaryElement = HUDCanvas.transform.FindChild("PrimaryElement").gameObject;
		
		SecondaryBackdrop = HUDCanvas.transform.FindChild("SecondaryBackdrop").gameObject;
		PrimaryBackdrop = HUDCanvas.transform.FindChild("PrimaryBackdrop").gameObject;
		
		SecondaryRarity = HUDCanvas.transform.FindChild("SecondaryRarity").gameObject;
		PrimaryRarity = HUDCanvas.transform.FindChild("PrimaryRarity").gameObject;
		
		_AudioSource = GetComponent<AudioSource>();
		MyFaction = GetComponent<Faction>();
		// Must be read before UpdateGunPictures below, which may set the backdrops to clear and
		// would lose the prefab color.
		OGBackColor = PrimaryBackdrop.GetComponent<Image> ().color;
		
		// Uses this object's own Camera if it has one; otherwise it uses the Hud Camera nested
		// under Shaker and World Camera, and that path must exist.
		if( GetComponent<Camera>() != null  ){
			HUDCanvas.GetComponent<Canvas>().worldCamera = GetComponent<Camera> ();
		}else {
			HUDCanvas.GetComponent<Canvas>().worldCamera = transform.FindChild("Shaker").FindChild("World Camera").FindChild("Hud Camera").GetComponent<Camera>();
		}
		
		Sheen.color = Color.clear;
		SheenRed.color = Color.clear;
			
		HUDCanvas.GetComponent<Canvas>().planeDistance = 0.11f;
		
		UpdateEnemiesRemaining ();
		UpdateGunPictures ();
	}
	
	void OnDestroy(){
		StopAllCoroutines ();
	}
	
	/// <summary>
	/// Fills both slots from the Inventory, which must be present. The secondary weapon and element
	/// tints, and both rarity tints, have 0.5 subtracted from alpha, so an opaque color shows at
	/// alpha 0.5. An empty slot has all four images set to clear.
	/// </summary>
	void UpdateGunPictures (){
		Inventory inventory = gameObject.GetComponent<Inventory> ();
		if( inventory.Primary != null ){
			PrimaryWeapon.GetComponent<Image>().sprite = inventory.Primary.GetComponent<WeaponPickup>().Picture;
			PrimaryWeapon.GetComponent<Image>().color = AmmoText.GetComponent<Text>().color;
			PrimaryElement.GetComponent<Image>().color = inventory.Primary.GetComponent<Gun>().RayEndColor;
			PrimaryBackdrop.GetComponent<Image>().color = OGBackColor;
			PrimaryRarity.GetComponent<Image>().color = inventory.Primary.GetComponent<WeaponPickup>().NameTextColor + new Color (0, 0, 0, -0.5f);
		}else {
			PrimaryWeapon.GetComponent<Image>().color = Color.clear;
			PrimaryElement.GetComponent<Image>().color = Color.clear;
			PrimaryBackdrop.GetComponent<Image>().color = Color.clear;
			PrimaryRarity.GetComponent<Image>().color = Color.clear;
		}
		if( inventory.Secondary != null ){
			SecondaryWeapon.GetComponent<Image>().sprite = inventory.Secondary.GetComponent<WeaponPickup>().Picture;
			SecondaryWeapon.GetComponent<Image>().color = AmmoText.GetComponent<Text>().color + new Color (0, 0, 0, -0.5f);
			SecondaryElement.GetComponent<Image>().color = inventory.Secondary.GetComponent<Gun>().RayEndColor + new Color (0, 0, 0, -0.5f);
			SecondaryBackdrop.GetComponent<Image>().color = OGBackColor;
			SecondaryRarity.GetComponent<Image>().color = inventory.Secondary.GetComponent<WeaponPickup>().NameTextColor + new Color (0, 0, 0, -0.5f);
		}else {
			SecondaryWeapon.GetComponent<Image>().color = Color.clear;
			SecondaryElement.GetComponent<Image>().color = Color.clear;
			SecondaryBackdrop.GetComponent<Image>().color = Color.clear;
			SecondaryRarity.GetComponent<Image>().color = Color.clear;
		}
	}
	
	/// <summary>
	/// Each element goes into at most one list, and a type outside the three sizes is dropped.
	/// Every add starts a new RunThrough coroutine, which waits on its Printing flag and then shows
	/// the head of that list.
	/// </summary>
	void OnAddTextElement ( HUDTextElement element ){
		
		if( !enabled ){
			return;
		}
		
		if( element.Type == (int)TextType.BigText )
		{
			BigTexts.Add ( element );
			StartCoroutine ( RunThroughBigList() );
		}
		
		if( element.Type == (int)TextType.MedText ){
			MedTexts.Add ( element );
			StartCoroutine ( RunThroughMedList() );
		}
		
		if( element.Type == (int)TextType.MiniText ){
			MiniTexts.Add ( element );
			StartCoroutine ( RunThroughMiniList() );
		}
	}

	void OnAmmoUpdate ( Gun gun ){
		
		if( !enabled ){
			return;
		}
		
		// Ammo text stays unchanged until OnAdd has recorded a gun; after that the label reads,
		// for example, "12 | 48" for 12 loaded and 48 stored.
		if( CurrGun == null ){
			return;
		}
		
		AmmoText.text = gun.GetCurrAmmo() + " | " + gun.GetStoredAmmo();
	}
	
	void OnHealthUpdate ( float newHealth ){
		if( !enabled ){
			return;
		}
		
		HealthBar.text = "HP: " + newHealth;
	}
	
	void OnObjectiveBeingCaptured ( float value ){
		
		if( !enabled ){
			return;
		}
		
		ObjectiveIndicator.value = value;
	}
	
	void OnObjectiveStepOn (){
		
		if( !enabled ){
			return;
		}
		
		ObjectiveIndicator.gameObject.SetActive( true );
	}
	
	void OnObjectiveStepOff (){
		
		if( !enabled ){
			return;
		}
		
		ObjectiveIndicator.gameObject.SetActive ( false );
	}
	
	/// <summary>
	/// Pickups without a Gun are ignored. CurrGun is set before the message to this object so that
	/// OnAmmoUpdate, which checks CurrGun, passes and fills the ammo text for the new gun.
	/// </summary>
	void OnAdd ( GameObject pickup ){
		if( !enabled ){
			return;
		}
		
		Gun gun = pickup.GetComponent<Gun> ();
		
		if( gun == null ){
			return;
		}
		
		CurrGun = pickup;
		
		gameObject.SendMessage("OnAmmoUpdate", gun );
		UpdateGunPictures ();
	}
	
	void OnSwap (){
		UpdateGunPictures ();
	}
	
	void OnDamage ( DamageInfo info ){
		if( !enabled ){
			return;
		}
		
		// Each hit starts its own 0.4 second flash; overlapping flashes run side by side, all
		// writing SheenRed's color.
		StartCoroutine ( FadeSheenRedOut () );
	}
	
	void OnDeath (){
		if( !enabled ){
			return;
		}
		
		OnAddTextElement ( new HUDTextElement ( TextType.BigText, "DEAD", Color.red, 0 ));
	}

	// Update is called once per frame
	void Update ()
	{
		if( !enabled ){
			return;
		}
		
		ReticleUpdate ();
	}
	
	void UpdateEnemiesRemaining (){
		EnemiesRemain.text = "ENEMIES REMAINING: " + EnemiesRemaining;
	}
	
	void ReticleUpdate (){
		if( !enabled ){
			return;
		}
		
		//send a ray out from the center of the screen.
		Ray csRay = new Ray ( transform.position + transform.forward, transform.forward);
		RaycastHit csHit;
		
		//All we are doing is changing the color based on what faction 
		//the gameobject that the ray hits is.
		if( Physics.Raycast ( csRay, out csHit, 300.0f )){
			if( csHit.collider.gameObject.GetComponent<Faction>() == null ){
				currColor = neutralColor;
			}else if ( csHit.collider.gameObject.GetComponent<Faction>().Side == MyFaction.Side ){
				currColor = allyColor;
			}else if ( csHit.collider.gameObject.GetComponent<Faction>().Side != Sides.Neutral ){
				currColor = enemyColor;
			}else {
				currColor = neutralColor;
			}
		}else {
				currColor = neutralColor;
		}
		Reticle.GetComponent<Image>().color = currColor;
	}
	
	/// <summary>
	/// Several of these can be waiting at once. When the flag clears, the first to resume calls
	/// StartCoroutine, whose coroutine sets PrintingBig before its first yield, so the others keep
	/// waiting. A waiter that finds the list empty simply ends.
	/// </summary>
	IEnumerator RunThroughBigList (){
		while ( PrintingBig ){
			yield return null;
		}
		if( BigTexts.Count != 0 ){
			HUDTextElement element = BigTexts[0];
			
			GameObject textObj = (GameObject)Instantiate ( Resources.Load ( "TextPrefabs/BigText" ), HUDCanvas.transform.position, HUDCanvas.transform.rotation );
			textObj.GetComponent<Text>().text = element.Text;
			textObj.GetComponent<Text>().color = element.Color;
			textObj.GetComponent<RectTransform>().SetParent ( HUDCanvas.GetComponent<RectTransform>() );
			// Placed after parenting, so the offset and scale are in canvas space: centered and
			// 77.8 units up, at scale 1.
			textObj.GetComponent<RectTransform>().localPosition = new Vector3 ( 0, 77.8f, 0 );
			textObj.GetComponent<RectTransform>().localScale = new Vector3 ( 1, 1, 1 );
			
			StartCoroutine ( BloomAndFadeBig ( textObj, 2 ));
			BigTexts.Remove ( element );
		}
	}
	
	IEnumerator RunThroughMedList (){
		while ( PrintingMed ){
			yield return null;
		}
		if( MedTexts.Count != 0 ){
			HUDTextElement element = MedTexts[0];
			
			GameObject textObj = (GameObject)Instantiate ( Resources.Load ( "TextPrefabs/MedText" ), HUDCanvas.transform.position, HUDCanvas.transform.rotation );
			textObj.GetComponent<Text>().text = element.Text;
			textObj.GetComponent<Text>().color = element.Color;
			textObj.GetComponent<RectTransform>().SetParent ( HUDCanvas.GetComponent<RectTransform>() );
			textObj.GetComponent<RectTransform>().localPosition = new Vector3 ( 0, -101, 0 );
			textObj.GetComponent<RectTransform>().localScale = new Vector3 ( 1, 1, 1 );
			
			StartCoroutine ( BloomAndFadeMed ( textObj, 2 ));
			MedTexts.Remove ( element );
		}
	}
	IEnumerator RunThroughMiniList (){
		while ( PrintingMini ){
			yield return null;
		}
		if( MiniTexts.Count != 0 ){
			HUDTextElement element = MiniTexts[0];
			
			GameObject textObj = (GameObject)Instantiate ( Resources.Load ( "TextPrefabs/MiniText" ), HUDCanvas.transform.position, HUDCanvas.transform.rotation );
			textObj.GetComponent<Text>().text = element.Text;
			textObj.GetComponent<Text>().color = element.Color;
			textObj.GetComponent<RectTransform>().parent = HUDCanvas.GetComponent<RectTransform>();
			textObj.GetComponent<RectTransform>().localPosition = new Vector3 ( -320.8f, -210, 0 );
			textObj.GetComponent<RectTransform>().localScale = new Vector3 ( 1, 1, 1 );
			
			StartCoroutine ( UpAndFade ( textObj, 3 ));
			MiniTexts.Remove ( element );
		}
	}
	/// <summary>
	/// Has no body.
	/// </summary>
	void GameIntroHUD (){
		
	}
	
	/// <summary>
	/// With Length 2, the first loop runs while timer is above 1 and eases the scale toward start
	/// plus 0.5, using elapsed seconds as the lerp factor from the current scale. The second loop
	/// fades the color with factor (2 - timer) / 2, so it begins about halfway to clear and reaches
	/// clear at 0.
	/// </summary>
	IEnumerator BloomAndFadeBig ( GameObject text, float Length ){
		float timer = Length;
		PrintingBig = true;
		Vector3 startScale = text.GetComponent<RectTransform> ().localScale;
		Color startColor = text.GetComponent<Text> ().color;
		while ( timer > Length - 1 ){
			timer -= Time.deltaTime;
			text.GetComponent<RectTransform> ().localScale = Vector3.Lerp ( text.GetComponent<RectTransform>().localScale, startScale + new Vector3 ( 0.5f, 0.5f, 0.5f ), Length - timer );
			yield return null;
		}
		while ( timer > 0 ){
			timer -= Time.deltaTime;
			text.GetComponent<Text> ().color = Color.Lerp ( startColor, Color.clear, (Length - timer)/Length );
			yield return null;
		}
		PrintingBig = false;
		Destroy ( text );
		// Runs synchronously up to its first yield, so with PrintingBig now false the next queued
		// big text appears in this same frame.
		StartCoroutine ( RunThroughBigList() );
	}
	
	IEnumerator BloomAndFadeMed ( GameObject text, float Length ){
		float timer = Length;
		PrintingMed = true;
		Vector3 startScale = text.GetComponent<RectTransform> ().localScale;
		Color startColor = text.GetComponent<Text> ().color;
		while ( timer > Length - 1 ){
			timer -= Time.deltaTime;
			text.GetComponent<RectTransform> ().localScale = Vector3.Lerp ( text.GetComponent<RectTransform>().localScale, startScale + new Vector3 ( 0.5f, 0.5f, 0.5f ), Length - timer );
			yield return null;
		}
		while ( timer > 0 ){
			timer -= Time.deltaTime;
			text.GetComponent<Text> ().color = Color.Lerp ( startColor, Color.clear, (Length - timer)/Length );
			yield return null;
		}
		PrintingMed = false;
		Destroy ( text );
	}
	/// <summary>
	/// With Length 3, the text rises by timer / 3 units each frame for the first second. It then
	/// releases PrintingMini so the next mini text can start while this one keeps rising and fades
	/// over the remaining two seconds, with the lerp factor going from about 1/3 to 1.
	/// </summary>
	IEnumerator UpAndFade ( GameObject text, float Length ){
		float timer = Length;
		PrintingMini = true;
		Vector3 startScale = text.GetComponent<RectTransform> ().localScale;
		Color startColor = text.GetComponent<Text> ().color;
		while ( (Length - timer) < 1 ){
			timer -= Time.deltaTime;
			text.GetComponent<RectTransform> ().localPosition += new Vector3 ( 0, timer / 3, 0 );
			yield return null;
		}
		PrintingMini = false;
		while ( timer > 0 ){
			timer -= Time.deltaTime;
			text.GetComponent<RectTransform> ().localPosition += new Vector3 ( 0, timer / 3, 0 );
			text.GetComponent<Text>().color = Color.Lerp ( startColor, Color.clear, (Length - timer)/Length );
			yield return null;
		}
		Destroy ( text );
	}
	
	/// <summary>
	/// Fades from redColor at alpha 0.6 to clear over 0.4 seconds, and the final step lands exactly
	/// on clear because the factor can exceed 1.
	/// </summary>
	IEnumerator FadeSheenRedOut (){
		float timer = 0;
		float time = 0.4f;
		while ( timer <= time ){
			timer += Time.deltaTime;
			SheenRed.color = Color.Lerp ( redColor, Color.clear, (timer)/time );
			yield return null;
		}
	}
	
	/// <summary>
	/// Waits one second, then fades Sheen using the StartSheenFadeTimer field shared with Death;
	/// the field is not reset here, so progress carries over from any earlier run.
	/// </summary>
	IEnumerator FadeSheenOut (){
		float timer = 1;
		while ( timer >= 0 ){
			timer -= Time.deltaTime;
			yield return null;
		}
		while ( StartSheenFadeTimer <= StartSheenFadeTime ){
			Sheen.color = Color.Lerp ( CurrSheenColor, Color.clear, StartSheenFadeTimer / StartSheenFadeTime );
			StartSheenFadeTimer += Time.deltaTime;
			yield return null;
		}
	}
	
	/// <summary>
	/// Waits two seconds, fades Sheen in from clear toward CurrSheenColor on the shared
	/// StartSheenFadeTimer, then sets both sheens to clear.
	/// </summary>
	IEnumerator Death (){
		float timer = 2;
		while ( timer >= 0 ){
			timer -= Time.deltaTime;
			yield return null;
		}
		while ( StartSheenFadeTimer <= StartSheenFadeTime ){
			Sheen.color = Color.Lerp ( Color.clear, CurrSheenColor, StartSheenFadeTimer / StartSheenFadeTime );
			StartSheenFadeTimer += Time.deltaTime;
			yield return null;
		}
		Sheen.color = Color.clear;
		SheenRed.color = Color.clear;
	}
	
	/// <summary>
	/// Looks the prompt up on every call, so the canvas must contain a child named RevivePrompt.
	/// </summary>
	public void ToggleRevivePrompt ( bool state ){
		GameObject revivePrompt = HUDCanvas.transform.FindChild ( "RevivePrompt" ).gameObject;
		revivePrompt.SetActive( state );
	}
	
	public GameObject GetCanvas (){
		return HUDCanvas;
	}
	
	public GameObject GetReticle (){
		return Reticle;
	}
}
