/*
 * Drives a character thumbnail made of UISprite child objects (a character image, a closed image,
 * a frame and a skill marker), each set up in the inspector and shown or hidden by the methods
 * here. Sprites come from per-type atlases that SetCharacterSprite loads from asset bundles and
 * keeps in a static cache shared by every instance. SetCharacterImage has to run before the
 * resize, colour and size calls, since they work on the character sprite it caches.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Scripts.Common.Data;
using Qualaro.Unity.Utils;

namespace Game.Scripts.Common.Objects
{
    public class OsomatsuThumbnail : Framework.Base.MonoBehaviourBase
    {
        /// <summary>アトラス名prefix</summary>
        public const string ATLAS_NAME = "CharacterImage_";
        /// <summary>スプライトprefix</summary>
        public const string SPRITE_NAME_MATSU = "osomatsu_thumbnail_";
        /// <summary>スプライト名</summary>
        public const string SPRITE_NAME_UNKNOWN = "unknown_thumbnail_0";
        /// <summary>スプライト名</summary>
        public const string SPRITE_NAME_MATSU_FIVE = "masu5";
		/// <summary>表示タイプ</summary>
		public enum ImageType {
			THUMBNAIL
		}

        public UnityEngine.Sprite matsu5Sprite;

		[UnityEngine.SerializeField]
		private UnityEngine.GameObject _imageCharacter = null; /// キャラクター画像
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject _imageClosed = null;    /// 体画像
		[UnityEngine.SerializeField]
        private UnityEngine.GameObject _imageFrame = null;     /// フレーム画像
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _imageSkill = null;      /// スキルオブジェクト
        private OsomatsuData _osomatsuData = null;              /// 表示おそ松くんデータ
        private OsomatsuInfo _osomatsuInfo = null;              /// 表示おそ松くん所持状況
		private ImageType    _imageType = ImageType.THUMBNAIL;  /// 表示タイプ
        /// <summary>
        /// Cached UISprite of the character image, filled on the first successful SetCharacterImage
        /// call.
        /// </summary>
        private UISprite _image = null; 

        //キャラアトラスキャッシュ
        private static Dictionary<int, UIAtlas> _atlases = new Dictionary<int, UIAtlas>();
        //キャラスプライト設定
        public static void SetCharacterSprite(UISprite sprite, int characterId)
        {
            if (_atlases == null)
            {
                _atlases = new Dictionary<int, UIAtlas>();
            }

            //種別0はアンノーン、それ以外は種別ごとのアトラス
            int type = OsomatsuData.GetType(characterId);
            // Each type's atlas is loaded from its bundle only on first use, and later calls for
            // any character of the same type reuse the cached atlas.
            if (! _atlases.ContainsKey(type))
            {
                Debug.Log("アトラス新規取得");
                string atlasPath = OsomatsuData.GetThumbnailAtlasPath(characterId);
                UnityEngine.AssetBundle asset = QUALARO_AssetManager.LoadAssetBundle(atlasPath);
                _atlases.Add(type, asset.Load(ATLAS_NAME + type, typeof(UIAtlas)) as UIAtlas);
                // Unload(false) releases the bundle but keeps the atlas just loaded, so the cached
                // reference stays usable.
                asset.Unload(false);
            }
            sprite.atlas = _atlases[type];
            // Type 0 takes the unknown prefix; for any other type, id 123 gives the sprite name
            // osomatsu_thumbnail_123.
            if (type == 0)
            {
                sprite.spriteName = SPRITE_NAME_UNKNOWN + characterId;
            }
            else
            {
                sprite.spriteName = SPRITE_NAME_MATSU + characterId;
            }
        }

		/// <summary>
		/// 生成後の初期化。
		/// </summary>
		public override void Start()
		{
			base.Start();
		}
        /// <summary>
        /// おそ松くんイラストを生成。
        /// </summary>
        /// <param name="charaId">キャラID</param>
		public void SetCharacterImage(int charaId, ImageType type = ImageType.THUMBNAIL)
        {
			if (_imageCharacter == null || _imageCharacter.GetComponent<UISprite>() == null)
            {
                return;
            }

            // An id of 0 returns without changing the sprite or its visibility.
            if (charaId == 0)
            {
                return;
            }
            _imageType = type;
            // The component is fetched once and then reused here and by the resize, colour and
            // size methods.
            if (! _image)
            {
                _image = _imageCharacter.GetComponent<UISprite>();
            }

            // サムネイルの場合。
			if (_imageType == ImageType.THUMBNAIL)
            {
                SetCharacterSprite(_image, charaId);
            }
            // MakePixelPerfect resets the widget to the sprite's native size, so SetCharaResize
            // has to be called after this.
            _image.MakePixelPerfect();
            _imageCharacter.SetActive(true);
        }
        /// <summary>
        /// 上半身画像を生成。
        /// </summary>
        /// <param name="charaId">キャラID</param>
        public void SetClosedImage(int charaId)
        {
			if (_imageClosed == null || _imageClosed.GetComponent<UISprite>() == null)
            {
                return;
            }
            if (charaId == 0)
            {
                return;
            }
			// Takes one digit of the id and turns it into a hundreds id: 12345 gives 12345 / 1000
			// % 10 = 2, so id 200, while 345 gives 3, so id 300.
			int charaNum = (charaId > 10000) ?
				charaId / 1000 % 10 :
				charaId / 100 % 10;
			charaId = charaNum * 100;
			SetCharacterSprite(_imageClosed.GetComponent<UISprite>(), charaId);
            _imageClosed.SetActive(true);
        }
        public void DeleteCharacterImage()
        {
            // Moves the image far away instead of deactivating it, so it stays active and
            // GetImageSize still reports its size.
            _imageCharacter.transform.position = new UnityEngine.Vector3(3000.0f, 3000.0f);
        }
        /// <summary>
        /// フレーム画像を表示/非表示。
        /// </summary>
        /// <param name="flg">表示true/非表示false</param>
        public void SetFrameImage(bool flg)
        {
			if (_imageFrame == null || _imageFrame.GetComponent<UISprite>() == null)
            {
                return;
            }
            UnityEngine.GameObject frame = _imageFrame;
            UISprite ui = frame.GetComponent<UISprite>();
            // The frame is reset to native size on every call, even when it is being hidden.
            ui.MakePixelPerfect();
            _imageFrame.SetActive(flg);
        }

        /// <summary>
        /// スキル禁止
        /// </summary>
        public void SetSkilllImage(bool flg)
        {
            if (_imageSkill == null || _imageSkill.GetComponent<UISprite>() == null)
            {
                return;
            }

            _imageSkill.SetActive(flg);

        }
        /// <summary>
        /// キャラ画像リサイズ
        /// </summary>
        public void SetCharaResize(float num)
        {
            if (_image != null)
            {
                // Scales the current size, so repeated calls compound and each one truncates: a
                // width of 101 at 0.5 becomes 50.
                _image.width = (int)(((_image.width * num)));
                _image.height = (int)(((_image.height * num)));
            }
        }

        /// <summary>
        /// キャラ画像リサイズ広告
        /// </summary>
        public void SetCharaResizeAd(float num)
        {
            if (_image != null)
            {
                // Sets a uniform transform scale instead of width and height, so repeated calls do
                // not compound and GetImageSize is unaffected.
                _image.transform.localScale = new UnityEngine.Vector3(num, num, num);
            }
        }

        /// <summary>
        /// おそ松くんイラストのサイズを取得。
        /// </summary>
        public UnityEngine.Vector2 GetImageSize()
        {
            // The character image takes priority when active, then the closed image; zero size
            // means neither is shown.
            if (_image != null && _image.gameObject.activeSelf) {
                return new UnityEngine.Vector2(_image.width, _image.height);
            }

            if (_imageClosed != null && _imageClosed.activeSelf) {
				UISprite ui = _imageClosed.GetComponent<UISprite> ();
				if (ui != null) {
					return new UnityEngine.Vector2 (ui.width, ui.height);
				}
			}
            return new UnityEngine.Vector2(0f, 0f);
        }


        public void SetColorImage(UnityEngine.Color color)
		{
			_image.color = color;
        }
    }
}
