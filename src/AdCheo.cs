/*
 * Shows cross-promotion content (a video, an app icon and a banner) whose URL, textures and on/off
 * flags come from the shared CrossPromotionController instance. Start publishes this component
 * through the static _instance and runs the game-start display, while ShowVideoEndGame is called
 * from outside for the end-game screen. A master switch is checked first, then each per-slot flag
 * must equal 1. Clicking any of the ads opens the controller's QuickLink.
 */
using UnityEngine;
using LormeTix;
using UnityEngine.Video;

public class AdCheo : MonoBehaviour
{

	  /// <summary>
	  /// Null until Start has run on this component.
	  /// </summary>
	  public static AdCheo _instance;
	  //ads
	  [Space(30)]
	  [Header("Ads")]

	  [SerializeField]
	  UI2DSprite _BtnIcon;
	  
	  [SerializeField]
	  UI2DSprite _BtnIconEndGame;

	  [SerializeField]
	  GameObject VideoShow;

	  [SerializeField]
	  VideoPlayer _Video;

	  [SerializeField]
	  UI2DSprite _BtnBanner;

	  [SerializeField]
	  UI2DSprite _BtnBannerEndGame;


	  private void Start ()
	  {
			_instance = this;
			ShowAllStart ();

	  }
	//start game
	private void ShowAllStart(){
		// Every per-slot flag below is ignored while the master switch is off.
		if (!CrossPromotion.CrossPromotionController.instance.EnableCrossPromotion)
			return;

		if (CrossPromotion.CrossPromotionController.instance.EnableIconOnMenu == 1) {
			ShowIcon ();
		}
		if (CrossPromotion.CrossPromotionController.instance.EnableVideoOnStart == 1) {
			ShowVideo ();
		}
		if (CrossPromotion.CrossPromotionController.instance.EnableBannerOnSetting == 1) {
			ShowBanner ();
		}
	}
	// Hien cross promotion video
  void ShowVideo(){
	  	// Hiding first keeps the panel closed when the controller has no video URL.
	  	VideoShow.SetActive (false);
	  	string urlVideo = CrossPromotion.CrossPromotionController.instance.GetVideoURL();
		if (string.IsNullOrEmpty(urlVideo))
		{
			Debug.Log("No Video");
			return;
		}
		_Video.url = urlVideo;
		_Video.Play ();

		VideoShow.SetActive (true);
  }

  public void CloseVideo(){
	  	_Video.Stop ();
	  	VideoShow.SetActive (false);

  }
  //mo link quang cao khi click vao icon,video,banner
  public void ClickAds(){

		string url = CrossPromotion.CrossPromotionController.instance.QuickLink;
		// The controller supplies the link, so the icon, video and banner all open the same URL.
		Application.OpenURL (url);
  }
  //cross promotion icon
  private void  ShowIcon(bool endGame = false){
	    _BtnIcon.gameObject.SetActive(false);
		Texture2D icon = CrossPromotion.CrossPromotionController.instance.appIcon;
		if (icon == null)
		{
			Debug.Log("Deo co icon");
			return;
		}
		// The sprite covers the whole texture, with its pivot at the centre.
		Sprite itemSprite = Sprite.Create(icon, new Rect(0, 0, icon.width, icon.height), Vector2.one * 0.5f);

		// One sprite is shared, so an end-game call also refreshes the menu icon's image.
		_BtnIcon.sprite2D = _BtnIconEndGame.sprite2D = itemSprite;
		_BtnIcon.MakePixelPerfect ();
		_BtnIconEndGame.MakePixelPerfect ();

		// This overrides the texture-based size from MakePixelPerfect, so a 512x512 icon shows as
		// 128x128.
		_BtnIcon.height = _BtnIcon.width = _BtnIconEndGame.height = _BtnIconEndGame.width = 128;

		  if (endGame) {
			  _BtnIconEndGame.gameObject.SetActive (true);

		} else {
			  _BtnIcon.gameObject.SetActive (true);
		}

  }
  //cross promotion banner
  void ShowBanner(bool endgame = false){

	  	_BtnBanner.gameObject.SetActive (false);
	  	Texture2D banner = CrossPromotion.CrossPromotionController.instance.appBanner;
		if (banner == null)
		{
			Debug.Log("No Banner");
			return;
		}
	  	Sprite itemSprite = Sprite.Create(banner, new Rect(0, 0, banner.width, banner.height), Vector2.one * 0.5f);
	  	_BtnBanner.sprite2D = itemSprite;
		  _BtnBannerEndGame.sprite2D = itemSprite;

		// No size override here, so banners keep their texture's pixel size.
		_BtnBanner.MakePixelPerfect ();
		_BtnBannerEndGame.MakePixelPerfect ();
		  if (endgame) {
			  _BtnBannerEndGame.gameObject.SetActive (true);

		  } else {
			  _BtnBanner.gameObject.SetActive (true);
		  }
  }
  // Xu ly hien thi promo tren endgame
  public void ShowVideoEndGame(){
	  	if (!CrossPromotion.CrossPromotionController.instance.EnableCrossPromotion)
		  	return;

		if (CrossPromotion.CrossPromotionController.instance.EnableVideoOnEndgame == 1) {
		  	ShowVideo ();
		}
		if (CrossPromotion.CrossPromotionController.instance.EnableIconOnEndgame == 1) {
			  ShowIcon(true);

	  	}
		if (CrossPromotion.CrossPromotionController.instance.EnableBannerOnEndGame == 1) {
		  	ShowBanner (true);
		}

  }

}
