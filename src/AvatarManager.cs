/*
 * Builds layered 2D avatars from asset bundles and turns them into cached face or full-body icon
 * images. A base prefab is loaded, then ChangeAvatar applies each clothing id in a coordinate list
 * by enabling and positioning the matching child sprite renderers, and counting per-item callbacks
 * tells when the avatar is complete. Icon requests queue in IconCreateReq and are handled one at a
 * time by a chain of LoadFuncAvatarIcon coroutines, guarded by MakeAvaterColutine and paused by
 * StopAvaterCreateFlag. Each icon file is named from base type, sorted item ids and background id,
 * written once under the cache path, and then served from an in-memory list trimmed to 29 sprites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CielaSpike;
using Core;
using Core.Base;
using Core.Scene;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class AvatarManager : MonoSingleton<AvatarManager>
{
	/// <summary>
	/// One queued icon job: the item ids to dress the base in, the callback for the finished
	/// sprite, which base prefab to load, the background sprite id, and whether to crop to the face
	/// (true) or keep the taller portrait rect (false).
	/// </summary>
	private struct IconCreateReqData
	{
		public List<string> coordinate;

		public Action<Sprite> action;

		public eBaseType baseType;

		public string bg;

		public bool SpriteCutFlg;
	}

	/// <summary>
	/// Scene positions of the female and male base prefabs that item pixel offsets are measured
	/// from; ChangeAvatar uses the same values as literals.
	/// </summary>
	private const float FEMALE_AVATAR_DEFAULT_POS_X = 3.3f;

	private const float FEMALE_AVATAR_DEFAULT_POS_Y = -5.2f;

	private const float MALE_AVATAR_DEFAULT_POS_X = 5.804f;

	private const float MALE_AVATAR_DEFAULT_POS_Y = -5.173f;

	/// <summary>
	/// Pixel size of the off-screen render target, and the initial size of each texture an icon is
	/// decoded into.
	/// </summary>
	private int resWidth = 460;

	private int resHeight = 540;

	private UserStandResource.UserStandResourceData standData;

	/// <summary>
	/// FIFO of pending icon jobs; only index 0 is worked on, and it is removed once its sprite has
	/// been delivered.
	/// </summary>
	private List<IconCreateReqData> IconCreateReq = new List<IconCreateReqData>();

	/// <summary>
	/// True from the moment a loader coroutine starts until the chain of nested LoadFuncAvatarIcon
	/// runs unwinds; enqueuers check it so only one chain runs.
	/// </summary>
	private bool MakeAvaterColutine;

	/// <summary>
	/// While set, new requests wait in their EveryUpdate filters, finished sprites are not passed
	/// to callbacks, and the queue is cleared after the next job that has to be rendered.
	/// </summary>
	private bool StopAvaterCreateFlag;

	private const int ICON_CACHE_COUNT = 30;

	private const float PAR = 0.5f;

	/// <summary>
	/// Most-recently-used list of decoded icons; index 0 is the newest, and entries from index 29
	/// on are destroyed.
	/// </summary>
	private List<IconCache> iconCache;

	public bool CheckStopFlag => StopAvaterCreateFlag;

	public bool MAKE_AVATER => MakeAvaterColutine;

	/// <summary>
	/// Cache entry keyed by file path; its texture and sprite are destroyed together when the entry
	/// is trimmed.
	/// </summary>
	public struct IconCache
	{
		public string path;

		public Sprite sprite;

		public Texture2D iconTex;
	}

	public enum eBaseType
	{
		female,
		male
	}

	/// <summary>
	/// Runs once for the singleton; standData must be loaded here before any coordinate or icon
	/// method reads default_clothing.
	/// </summary>
	protected override void OnInitialize()
	{
		iconCache = new List<IconCache>();
		standData = UserStandResource.GetUserStandData();
	}

	/// <summary>
	/// Loads the base prefab named by the enum value (female or male) and attaches an AvatarInfo
	/// before handing it on, so ChangeAvatar can find that component on the result.
	/// </summary>
	public void LoadBase(eBaseType type, Action<GameObject> loadAction = null)
	{
		CachedMonoSingleton<AssetBundleManager>.instance.LoadAvatarBase(type.ToString(), delegate(GameObject avatarBase)
		{
			avatarBase.AddComponent<AvatarInfo>();
			if (loadAction != null)
			{
				loadAction(avatarBase);
			}
		});
	}

	/// <summary>
	/// Applies one clothing bundle to an avatar. For every active item, the child with the same
	/// name gets the sprite and is centred on the item's pixel offset, at 100 pixels per unit with
	/// y pointing down, shifted by how far the avatar has moved from its default position.
	/// EndAction is passed to CheckDefault and also called at the end, even when avatar_obj is
	/// null.
	/// </summary>
	public void ChangeAvatar(string abName, eBaseType baseType, GameObject avatar_obj, Action EndAction = null)
	{
		CachedMonoSingleton<AssetBundleManager>.instance.LoadAvatarData(abName, delegate(AvatarItemSpriteContainer avatarData)
		{
			if (avatar_obj != null)
			{
				avatar_obj.GetComponent<AvatarInfo>().CheckDefault(avatarData, abName, 1, EndAction);
				foreach (AvatarItemSpriteContainer.AvatarItemData.ItemData itemData in avatarData.Sprites.itemData)
				{
					if (avatar_obj == null)
					{
						break;
					}
					Transform transform = FindChildInChild(itemData.name, avatar_obj.transform);
					DebugCommon.ASSERT(transform != null);
					avatar_obj.transform.GetComponent<AvatarInfo>().CastOnAvatar(abName, transform);
					if (itemData.Active)
					{
						DebugCommon.ASSERT(transform != null, "Not Layer " + itemData.name);
						transform.GetComponent<SpriteRenderer>().enabled = true;
						transform.GetComponent<SpriteRenderer>().sprite = itemData.Sprite;
						// The parent scale is forced to one while the world position is set, so
						// the pixel offset is laid out in unscaled space and then scales with the
						// avatar once the old scale is restored.
						Vector3 localScale = avatar_obj.transform.localScale;
						avatar_obj.transform.localScale = Vector3.one;
						Vector3 zero = Vector3.zero;
						zero = ((baseType != eBaseType.female) ? new Vector3(5.804f, -5.173f, 0f) : new Vector3(3.3f, -5.2f, 0f));
						Vector3 vector = avatar_obj.transform.position - zero;
						vector.z = 0f;
						Vector3 zero2 = Vector3.zero;
						zero2.z = transform.position.z;
						// Example: a female avatar at its default (3.3, -5.2) gives a zero shift;
						// an item at Pos (100, 40) with a 200x80 texture lands at x = (100 + 100)
						// * 0.01 = 2.0 and y = (40 + 40) * -0.01 = -0.8.
						zero2.x += ((float)itemData.Pos.x + (float)itemData.Sprite.texture.width / 2f) * 0.01f + vector.x;
						zero2.y += ((float)itemData.Pos.y + (float)itemData.Sprite.texture.height / 2f) * -0.01f + vector.y;
						transform.position = zero2;
						avatar_obj.transform.localScale = localScale;
						MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
					}
					else
					{
						// Inactive items hide their layer but keep its current sprite.
						transform.GetComponent<SpriteRenderer>().enabled = false;
					}
				}
			}
			if (EndAction != null)
			{
				EndAction();
			}
		});
	}

	/// <summary>
	/// Removes one clothing bundle. If CheckDefault returns true the callback returns at once and
	/// does not call EndAction itself. Otherwise, for each item whose layer
	/// AvatarInfo.CastOffAvatar accepts, the renderer is disabled; active items also lose their
	/// sprite and go back to the female default position (3.3, -5.2) whatever the base.
	/// </summary>
	public void CastOffAvatar(string abName, int type, GameObject avatar_obj, Action EndAction = null)
	{
		CachedMonoSingleton<AssetBundleManager>.instance.LoadAvatarData(abName, delegate(AvatarItemSpriteContainer avatarData)
		{
			if (avatar_obj.GetComponent<AvatarInfo>().CheckDefault(avatarData, abName, 2, EndAction))
			{
				return;
			}
			foreach (AvatarItemSpriteContainer.AvatarItemData.ItemData itemData in avatarData.Sprites.itemData)
			{
				Transform transform = FindChildInChild(itemData.name, avatar_obj.transform);
				DebugCommon.ASSERT(transform != null);
				if (avatar_obj.transform.GetComponent<AvatarInfo>().CastOffAvatar(abName))
				{
					if (itemData.Active)
					{
						DebugCommon.ASSERT(transform != null, "Not Layer " + itemData.name);
						transform.GetComponent<SpriteRenderer>().enabled = false;
						transform.GetComponent<SpriteRenderer>().sprite = null;
						Vector3 localScale = avatar_obj.transform.localScale;
						avatar_obj.transform.localScale = Vector3.one;
						Vector3 position = new Vector3(3.3f, -5.2f, transform.position.z);
						transform.position = position;
						avatar_obj.transform.localScale = localScale;
					}
					else
					{
						transform.GetComponent<SpriteRenderer>().enabled = false;
					}
				}
			}
			if (EndAction != null)
			{
				EndAction();
			}
		});
	}

	/// <summary>
	/// Depth-first search that tests each child, then that child's subtree, before the next
	/// sibling; the starting transform itself is compared only after all its descendants fail, and
	/// null is returned when nothing matches. With duplicate names, the first one in this order
	/// wins.
	/// </summary>
	private Transform FindChildInChild(string name, Transform child)
	{
		for (int i = 0; i < child.childCount; i++)
		{
			Transform child2 = child.GetChild(i);
			if (child2.name == name)
			{
				return child2;
			}
			if (child2.childCount != 0)
			{
				Transform transform = FindChildInChild(name, child2);
				if (transform != null)
				{
					return transform;
				}
			}
		}
		if (child.name == name)
		{
			return child;
		}
		return null;
	}

	/// <summary>
	/// Returns every descendant, excluding the root, in depth-first pre-order; a leaf gives an
	/// empty list.
	/// </summary>
	private List<Transform> AllChild(Transform child)
	{
		List<Transform> children = new List<Transform>();
		int childCount = child.childCount;
		for (int i = 0; i < childCount; i++)
		{
			Transform subChild = child.GetChild(i);
			children.Add(subChild);
			if (subChild.childCount != 0)
			{
				children.AddRange(AllChild(subChild));
			}
		}
		return children;
	}

	/// <summary>
	/// Builds the player's female outfit: default female items except background entries (type
	/// "2"), then owned clothing from the closet query. Owned items with group_id 2 become the
	/// background id instead, the last one seen winning, and items whose type is in
	/// RemoveAvatarTypeList are skipped.
	/// </summary>
	public void MyAvatarCoordinate(Action<GameObject> loadEndAction = null, Action<int, Sprite> loadAvatarBG = null, List<int> RemoveAvatarTypeList = null)
	{
		CCloset cloClothing = new CCloset();
		int AvatarBGId = 0;
		List<string> AvatarItemList = new List<string>();
		standData.default_clothing.FindAll((UserStandResource.UserStandResourceData.DefaultClothing a) => a.sex == "female" && a.type != 2.ToString()).ForEach(delegate(UserStandResource.UserStandResourceData.DefaultClothing clothing)
		{
			AvatarItemList.Add(clothing.id.ToString());
		});
		cloClothing.GetClothingList(this, 2, 0, 1, 1, delegate(List<CIUserClothing> result)
		{
			result.ForEach(delegate(CIUserClothing clothing)
			{
				if (clothing.group_id == 2)
				{
					AvatarBGId = clothing.id;
				}
				else if (RemoveAvatarTypeList != null)
				{
					if (RemoveAvatarTypeList.FindIndex((int item) => item == clothing.type) != -1)
					{
						Debug.Log("remove  : " + clothing.name + " : " + clothing.type);
					}
					else
					{
						AvatarItemList.Add(clothing.id.ToString());
					}
				}
				else
				{
					AvatarItemList.Add(clothing.id.ToString());
				}
			});
			LoadAvatarCoordinate(eBaseType.female, AvatarItemList, loadEndAction);
			MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
			if (loadAvatarBG != null)
			{
				// With no owned background, the first default entry of type "2", of either sex, is
				// used.
				if (AvatarBGId == 0)
				{
					AvatarBGId = standData.default_clothing.Find((UserStandResource.UserStandResourceData.DefaultClothing a) => a.type == 2.ToString()).id;
				}
				CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(AvatarBGId.ToString(), delegate(Sprite spr)
				{
					loadAvatarBG(AvatarBGId, spr);
				});
			}
		});
	}

	/// <summary>
	/// Builds the male main character from the male defaults, the items of the sex-2 closet query,
	/// and the main character's default clothing id when one is returned.
	/// </summary>
	public void MainAvatarCoordinate(Action<GameObject> loadEndAction = null)
	{
		CUser cUser = new CUser();
		List<string> AvatarItemList = new List<string>();
		standData.default_clothing.FindAll((UserStandResource.UserStandResourceData.DefaultClothing a) => a.sex == "male").ForEach(delegate(UserStandResource.UserStandResourceData.DefaultClothing clothing)
		{
			AvatarItemList.Add(clothing.id.ToString());
		});
		cUser.getMainCharacter(this, delegate(CIUserCharacter MainCharacter)
		{
			CCloset cCloset = new CCloset();
			cCloset.GetClothingList(this, 2, 0, 2, 1, delegate(List<CIUserClothing> Clothing)
			{
				Clothing.ForEach(delegate(CIUserClothing clothing)
				{
					AvatarItemList.Add(clothing.id.ToString());
				});
				if (MainCharacter != null)
				{
					AvatarItemList.Add(MainCharacter.default_clothing_id.ToString());
				}
				MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
				LoadAvatarCoordinate(eBaseType.male, AvatarItemList, loadEndAction);
			});
		});
	}

	/// <summary>
	/// Like MainAvatarCoordinate, except the character's default clothing comes from the master
	/// character table by character_id; an unknown id just leaves it out.
	/// </summary>
	public void KareAvatarCoordinate(int character_id, Action<GameObject> loadEndAction = null)
	{
		CUser cUser = new CUser();
		List<string> AvatarItemList = new List<string>();
		standData.default_clothing.FindAll((UserStandResource.UserStandResourceData.DefaultClothing a) => a.sex == "male").ForEach(delegate(UserStandResource.UserStandResourceData.DefaultClothing clothing)
		{
			AvatarItemList.Add(clothing.id.ToString());
		});
		CCloset cCloset = new CCloset();
		cCloset.GetClothingList(this, 2, 0, 2, 1, delegate(List<CIUserClothing> Clothing)
		{
			Clothing.ForEach(delegate(CIUserClothing clothing)
			{
				AvatarItemList.Add(clothing.id.ToString());
			});
			List<CIMstCharacter> masterCharacter = DataControllerBase.GetMasterCharacter(this, null);
			CIMstCharacter cIMstCharacter = masterCharacter.Find((CIMstCharacter chara) => chara.id == character_id);
			if (cIMstCharacter != null)
			{
				AvatarItemList.Add(cIMstCharacter.default_clothing_id.ToString());
			}
			MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
			LoadAvatarCoordinate(eBaseType.male, AvatarItemList, loadEndAction);
		});
	}

	/// <summary>
	/// Dresses a freshly loaded base with every id in coordinate. All descendants sit on layer 10
	/// while items load and return to layer 0 when the counter reaches coordinate.Count, after
	/// which loadEndAction gets the object. The finish step runs on any callback that leaves the
	/// counter at or above the count, so extra callbacks run it again. An empty list skips loading
	/// and reports the bare base.
	/// </summary>
	public void LoadAvatarCoordinate(eBaseType type, List<string> coordinate, Action<GameObject> loadEndAction)
	{
		LoadBase(type, delegate(GameObject gameObj)
		{
			if (coordinate.Count > 0)
			{
				List<Transform> trs = AllChild(gameObj.transform);
				foreach (Transform tr in trs)
				{
					tr.gameObject.layer = 10;
				}
				int LoadEndCoordinateCount = 0;
				Action action = delegate
				{
					LoadEndCoordinateCount++;
					if (LoadEndCoordinateCount >= coordinate.Count)
					{
						foreach (Transform tr in trs)
						{
							tr.gameObject.layer = 0;
						}
						if (loadEndAction != null)
						{
							loadEndAction(gameObj);
						}
					}
				};
				foreach (string coordinateName in coordinate)
				{
					ChangeAvatar(coordinateName, type, gameObj, action);
				}
			}
			else if (loadEndAction != null)
			{
				loadEndAction(gameObj);
			}
		});
	}

	/// <summary>
	/// Queues the player's own face icon. sex is the enum value plus one (female 1, male 2) and
	/// selects the closet query. Owned clothing with group_id 2 becomes the background and the rest
	/// is dressed; for male, the main character's default outfit and a background from a second
	/// query are added from their callbacks.
	/// </summary>
	public void LoadMyFaceAvatarIcon(eBaseType type, Action<Sprite> action = null)
	{
		int sex = (int)type;
		sex++;
		List<string> AvatarItemList = new List<string>();
		if (type == eBaseType.male)
		{
			CUser cUser = new CUser();
			cUser.getMainCharacter(this, delegate(CIUserCharacter MainCharacter)
			{
				if (MainCharacter != null)
				{
					AvatarItemList.Add(MainCharacter.default_clothing_id.ToString());
				}
			});
			standData.default_clothing.FindAll((UserStandResource.UserStandResourceData.DefaultClothing a) => a.sex == "male").ForEach(delegate(UserStandResource.UserStandResourceData.DefaultClothing clothing)
			{
				AvatarItemList.Add(clothing.id.ToString());
			});
		}
		else
		{
			standData.default_clothing.FindAll((UserStandResource.UserStandResourceData.DefaultClothing a) => a.sex == "female" && a.type != 2.ToString()).ForEach(delegate(UserStandResource.UserStandResourceData.DefaultClothing clothing)
			{
				AvatarItemList.Add(clothing.id.ToString());
			});
		}
		CCloset cloClothing = new CCloset();
		int AvatarBGId = 0;
		cloClothing.GetClothingList(this, 2, 0, sex, 1, delegate(List<CIUserClothing> result)
		{
			result.ForEach(delegate(CIUserClothing clothing)
			{
				if (clothing.group_id != 2)
				{
					AvatarItemList.Add(clothing.id.ToString());
				}
				else
				{
					AvatarBGId = clothing.id;
				}
			});
			if (type == eBaseType.male)
			{
				cloClothing.GetClothingList(this, 2, 2, 1, 1, delegate(List<CIUserClothing> BGresult)
				{
					if (BGresult != null && BGresult.Count != 0)
					{
						AvatarBGId = BGresult[0].id;
					}
				});
			}
			// Without any background id, the first default entry of type "2" is used.
			if (AvatarBGId == 0)
			{
				AvatarBGId = standData.default_clothing.Find((UserStandResource.UserStandResourceData.DefaultClothing a) => a.type == 2.ToString()).id;
			}
			IconCreateReqData request = new IconCreateReqData
			{
				coordinate = AvatarItemList,
				action = action,
				baseType = type,
				bg = AvatarBGId.ToString(),
				SpriteCutFlg = true
			};
			// Enqueues on the first frame where StopAvaterCreateFlag is clear, so a stop in
			// progress delays the request rather than dropping it; a loader starts only when none
			// is running.
			Observable.EveryUpdate().Where((long _) => !StopAvaterCreateFlag).Take(1)
				.Subscribe(delegate
			{
				IconCreateReq.Add(request);
				if (!MakeAvaterColutine)
				{
					MakeAvaterColutine = true;
					StartCoroutine(LoadFuncAvatarIcon());
				}
			});
		});
	}

	public int GetIconCreateReqListCount()
	{
		return IconCreateReq.Count;
	}

	/// <summary>
	/// Requests a stop only if something is queued; LoadFuncAvatarIcon clears the queue and the
	/// flag after its current rendered job, or clears the flag when it finds the queue empty.
	/// </summary>
	public void StopLoadOtherFaceAvatarIcon()
	{
		Debug.Log("StopLoadOtherFaceAvatarIcon");
		if (IconCreateReq.Count <= 0)
		{
			return;
		}
		if (StopAvaterCreateFlag)
		{
			return;
		}
		StopAvaterCreateFlag = true;
	}

	/// <summary>
	/// Queues an icon for another player's outfit. Female non-background defaults are always
	/// prepended, whatever type is, and a null BGId falls back to the female type "2" default. This
	/// id list matches the one CheckAvatarFace builds, so both arrive at the same file name.
	/// </summary>
	public void LoadOthersFaceAvatarIcon(eBaseType type, List<string> ItemList, string BGId, Action<Sprite> action, bool SpriteCutFlg = true)
	{
		List<string> AvatarItemList = new List<string>();
		standData.default_clothing.FindAll((UserStandResource.UserStandResourceData.DefaultClothing a) => a.sex == "female" && a.type != 2.ToString()).ForEach(delegate(UserStandResource.UserStandResourceData.DefaultClothing clothing)
		{
			AvatarItemList.Add(clothing.id.ToString());
		});
		AvatarItemList.AddRange(ItemList);
		if (BGId == null)
		{
			BGId = standData.default_clothing.Find((UserStandResource.UserStandResourceData.DefaultClothing a) => a.sex == "female" && a.type == 2.ToString()).id.ToString();
		}
		IconCreateReqData request = new IconCreateReqData
		{
			coordinate = AvatarItemList,
			action = action,
			baseType = type,
			bg = BGId,
			SpriteCutFlg = SpriteCutFlg
		};
		Observable.EveryUpdate().Where((long _) => !StopAvaterCreateFlag).Take(1)
			.Subscribe(delegate
		{
			IconCreateReq.Add(request);
			if (!MakeAvaterColutine)
			{
				MakeAvaterColutine = true;
				StartCoroutine(LoadFuncAvatarIcon());
			}
		});
	}

	/// <summary>
	/// Handles IconCreateReq[0], then runs itself again for the next job until it finds the queue
	/// empty and resets both flags. A cached file is decoded directly; otherwise the avatar is
	/// built, photographed, saved and then decoded. LoadEnd is true while waiting and is set false
	/// by each completion callback.
	/// </summary>
	private IEnumerator LoadFuncAvatarIcon()
	{
		if (IconCreateReq.Count <= 0)
		{
			StopAvaterCreateFlag = false;
			MakeAvaterColutine = false;
			yield break;
		}
		Debug.Log("アバター作成");
		IconCreateReqData request = IconCreateReq[0];
		// Waits for a scene, whose name is kept to detect a scene change during the build.
		while (CachedMonoSingleton<SceneManager>.instance.getNowScene() == null)
		{
			yield return 0;
		}
		string sceneName = CachedMonoSingleton<SceneManager>.instance.getNowScene().name;
		List<string> prefabOrder = new List<string>();
		request.coordinate.ForEach(delegate(string coordinateName)
		{
			prefabOrder.Add(coordinateName);
		});
		// Numeric sorting makes the file name independent of request order; every id must parse
		// with Convert.ToInt32 or the sort throws. Example: male, ids "12" and "3", bg "7" give
		// male_3_12_7.png, or Original_male_3_12_7.png when SpriteCutFlg is false.
		prefabOrder.Sort((string a, string b) => Convert.ToInt32(a).CompareTo(Convert.ToInt32(b)));
		string AvatarCode = request.baseType.ToString() + "_";
		foreach (string coordinateName in prefabOrder)
		{
			AvatarCode = AvatarCode + coordinateName + "_";
		}
		AvatarCode += request.bg;
		AvatarCode = AvatarCode.Substring(0, AvatarCode.Length);
		if (!request.SpriteCutFlg)
		{
			AvatarCode = "Original_" + AvatarCode;
		}
		string fileName = AvatarCode + ".png";
		string path = StartCore.main.cachePath + fileName;
		GameObject baseLoad = null;
		if (File.Exists(path))
		{
			Task task = null;
			// The task reaching Done means the sprite was delivered, or withheld because of a
			// stop.
			this.StartCoroutineAsync(AvatarLoadImage(request.baseType, path, request.SpriteCutFlg, request.action), out task);
			while (task.State != TaskState.Done)
			{
				yield return 0;
			}
			if (IconCreateReq.Count > 0)
			{
				IconCreateReq.Remove(request);
			}
			// The next job runs in a new coroutine while MakeAvaterColutine stays true, so
			// enqueuers do not start a second chain.
			StartCoroutine(LoadFuncAvatarIcon());
			yield return 0;
			yield break;
		}
		CheckStart();
		bool LoadEnd = true;
		Sprite avatarBGSprite = null;
		// The background sprite must be ready before the base is built, because the base callback
		// attaches it at once.
		CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(request.bg, delegate(Sprite spr)
		{
			LoadEnd = false;
			avatarBGSprite = spr;
		});
		while (LoadEnd)
		{
			yield return 0;
		}
		LoadEnd = true;
		LoadBase(request.baseType, delegate(GameObject loadedBase)
		{
			baseLoad = loadedBase;
			// The background is a child of the base at its origin, so it takes the same render
			// layer and appears in the same shot.
			GameObject avatarBG = new GameObject("avatarBG");
			avatarBG.transform.SetParent(loadedBase.transform);
			avatarBG.transform.localPosition = Vector3.zero;
			avatarBG.transform.localScale = Vector3.one;
			avatarBG.AddComponent<SpriteRenderer>().sprite = avatarBGSprite;
			int Layer = 11;
			Action create_icon_png = delegate
			{
				Debug.Log("アバター作成完了");
				CheckEnd("AvatarCreate");
				GameObject takeSsCam = new GameObject("takeSsCam");
				Camera cam = takeSsCam.AddComponent<Camera>();
				// The orthographic camera sees 10.8 units vertically (size 5.4) and 10.8 * 460 /
				// 540 = 9.2 units across, so centred at (4.6, -5.4) it covers x 0 to 9.2 and y
				// -10.8 to 0. It draws only layer 11 onto opaque black.
				takeSsCam.transform.position = new Vector3(4.6f, -5.4f, -100f);
				takeSsCam.transform.localScale = Vector3.one;
				cam.clearFlags = CameraClearFlags.SolidColor;
				cam.backgroundColor = new Color(0f, 0f, 0f, 1f);
				cam.orthographic = true;
				cam.orthographicSize = 5.4f;
				cam.farClipPlane = 1000f;
				cam.nearClipPlane = 0.3f;
				cam.depth = -99f;
				cam.cullingMask = 0;
				cam.cullingMask |= 1 << Layer;
				int width = resWidth;
				int height = resHeight;
				RenderTexture rt = new RenderTexture(width, height, 24);
				cam.targetTexture = rt;
				Texture2D screenShot = new Texture2D(width, height, TextureFormat.ARGB32, false);
				cam.Render();
				RenderTexture.active = rt;
				// Pixels are read in the PostRender component's ReadPixEvent, with rt left as the
				// active render texture until then.
				PostRender postRender = takeSsCam.AddComponent<PostRender>();
				postRender.ReadPixEvent += delegate
				{
					CheckStart();
					screenShot.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
					CheckEnd("ReadPixels");
					cam.targetTexture = null;
					RenderTexture.active = null;
					UnityEngine.Object.Destroy(rt);
					CheckStart();
					// The bytes are JPEG although the file name ends in .png; Texture2D.LoadImage
					// decodes either format when the file is read back.
					byte[] bytes = screenShot.EncodeToJPG();
					CheckEnd("screenShot.EncodeToPNG");
					UnityEngine.Object.Destroy(screenShot);
					UnityEngine.Object.Destroy(takeSsCam);
					UnityEngine.Object.Destroy(loadedBase);
					File.WriteAllBytes(path, bytes);
					Task task3 = null;
					// Decoding runs on AppManager, and LoadEnd is cleared on the first update of
					// this object where the task reports Done, which releases the wait loop below.
					CachedMonoSingleton<AppManager>.instance.StartCoroutineAsync(AvatarLoadImage(request.baseType, path, request.SpriteCutFlg, request.action), out task3);
					this.UpdateAsObservable().Where((Unit _) => task3.State == TaskState.Done).Take(1)
						.Subscribe(delegate
					{
						LoadEnd = false;
					});
				};
			};
			// Every descendant, including the background just added, goes to layer 11, the only
			// layer the camera draws.
			foreach (Transform layerChild in AllChild(loadedBase.transform))
			{
				layerChild.gameObject.layer = Layer;
			}
			int LoadEndCoordinateCount = 0;
			if (request.coordinate.Count > 0)
			{
				// Counts item completions and renders after coordinate.Count of them; once
				// avatarBG has been destroyed, further calls do nothing. A SpriteSizeToCam is
				// added on every completion.
				Action endAction = delegate
				{
					if (!(avatarBG == null))
					{
						avatarBG.AddComponent<SpriteSizeToCam>().SetImageSize();
						LoadEndCoordinateCount++;
						if (LoadEndCoordinateCount >= request.coordinate.Count)
						{
							create_icon_png();
						}
					}
				};
				foreach (string coordinateName in request.coordinate)
				{
					ChangeAvatar(coordinateName, request.baseType, loadedBase, endAction);
				}
			}
			else
			{
				create_icon_png();
			}
		});
		// If the scene is gone or renamed while waiting, the half-built base is destroyed and the
		// chain restarts; the current job is still at index 0, so it is tried again in the new
		// scene.
		while (LoadEnd)
		{
			bool sceneChanged = false;
			if (CachedMonoSingleton<SceneManager>.instance.getNowScene() == null)
			{
				sceneChanged = true;
			}
			else if (sceneName != CachedMonoSingleton<SceneManager>.instance.getNowScene().name)
			{
				sceneChanged = true;
			}
			if (sceneChanged)
			{
				if (baseLoad != null)
				{
					UnityEngine.Object.Destroy(baseLoad);
				}
				yield return StartCoroutine(LoadFuncAvatarIcon());
				MakeAvaterColutine = false;
				yield break;
			}
			yield return 0;
		}
		Debug.Log("アバター作成完了");
		// Remove compares the struct by its field values and drops the first entry equal to this
		// job.
		if (IconCreateReq.Count > 0)
		{
			IconCreateReq.Remove(request);
		}
		// A stop requested during this job discards every pending job, and the flag is cleared so
		// later requests can enqueue.
		if (StopAvaterCreateFlag)
		{
			IconCreateReq.Clear();
			StopAvaterCreateFlag = false;
		}
		// Runs the next job nested and waits for it, then marks the chain finished.
		yield return StartCoroutine(LoadFuncAvatarIcon());
		MakeAvaterColutine = false;
		yield return 0;
	}

	/// <summary>
	/// Returns whether the icon file for this outfit already exists, rebuilding the name the same
	/// way LoadFuncAvatarIcon does and prepending female defaults as LoadOthersFaceAvatarIcon does.
	/// OriginalFlg true corresponds to a request with SpriteCutFlg false.
	/// </summary>
	public bool CheckAvatarFace(List<string> NameList, string BGId, eBaseType type, bool OriginalFlg)
	{
		List<string> AvatarItemList = new List<string>();
		standData.default_clothing.FindAll((UserStandResource.UserStandResourceData.DefaultClothing a) => a.sex == "female" && a.type != 2.ToString()).ForEach(delegate(UserStandResource.UserStandResourceData.DefaultClothing clothing)
		{
			AvatarItemList.Add(clothing.id.ToString());
		});
		AvatarItemList.AddRange(NameList);
		AvatarItemList.Sort((string a, string b) => Convert.ToInt32(a).CompareTo(Convert.ToInt32(b)));
		string avatarCode = type.ToString() + "_";
		foreach (string AvatarItem in AvatarItemList)
		{
			avatarCode = avatarCode + AvatarItem + "_";
		}
		avatarCode += BGId;
		avatarCode = avatarCode.Substring(0, avatarCode.Length);
		if (OriginalFlg)
		{
			avatarCode = "Original_" + avatarCode;
		}
		string fileName = avatarCode + ".png";
		string path = StartCore.main.cachePath + fileName;
		if (File.Exists(path))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs under Thread Ninja: cache checks and texture work happen after JumpToUnity on the main
	/// thread, and only the file read happens after JumpBack on a worker.
	/// </summary>
	private IEnumerator AvatarLoadImage(eBaseType type, string path, bool SpriteCutFlg, Action<Sprite> action)
	{
		yield return Ninja.JumpToUnity;
		Predicate<IconCache> match = (IconCache a) => a.path == path;
		if (!iconCache.Exists(match))
		{
			yield return Ninja.JumpBack;
			byte[] bytes = File.ReadAllBytes(path);
			yield return Ninja.JumpToUnity;
			// LoadImage replaces the texture size with the image's own, so the size given here is
			// only initial.
			Texture2D tex = new Texture2D(resWidth, resHeight, TextureFormat.ARGB32, mipChain: false);
			tex.LoadImage(bytes);
			Sprite sp = null;
			// Crop rects are in pixels from the bottom-left of the 460x540 shot: the uncut
			// portrait keeps x 5 to 325 at full height, female faces use x 85 to 260 and y 320 to
			// 495, male faces x 210 to 385 and y 335 to 510.
			if (!SpriteCutFlg)
			{
				sp = Sprite.Create(tex, new Rect(5f, 0f, 320f, 540f), new Vector2(0.5f, 0.5f));
			}
			else if (type == eBaseType.female)
			{
				sp = Sprite.Create(tex, new Rect(85f, 320f, 175f, 175f), new Vector2(0.5f, 0.5f));
			}
			else
			{
				sp = Sprite.Create(tex, new Rect(210f, 335f, 175f, 175f), new Vector2(0.5f, 0.5f));
			}
			// The sprite is still cached when a stop withholds the callback.
			if (action != null && !StopAvaterCreateFlag)
			{
				action(sp);
			}
			IconCache newCache = default(IconCache);
			newCache.sprite = sp;
			newCache.iconTex = tex;
			newCache.path = path;
			iconCache.Insert(0, newCache);
			// Trims the oldest entries down to 29, destroying their texture and sprite. Example:
			// inserting a 30th entry makes Count 30, so only index 29 is removed.
			if (iconCache.Count >= 30)
			{
				int i;
				for (i = iconCache.Count - 1; i >= 29; i--)
				{
					IconCache icon = iconCache[i];
					iconCache.Remove(icon);
					UnityEngine.Object.Destroy(icon.iconTex);
					UnityEngine.Object.Destroy(icon.sprite);
				}
			}
		}
		else
		{
			// A hit moves the entry to the front, so trimming removes the least recently used
			// icons.
			IconCache icon2 = iconCache.Find(match);
			iconCache.Remove(icon2);
			iconCache.Insert(0, icon2);
			if (action != null && !StopAvaterCreateFlag)
			{
				action(icon2.sprite);
			}
		}
		yield return Ninja.JumpBack;
		yield return 0;
	}

	private void CheckStart()
	{
	}

	private void CheckEnd(string message)
	{
	}

	/// <summary>
	/// Unlike the icon builders, this includes the background (type "2") entries.
	/// </summary>
	public List<UserStandResource.UserStandResourceData.DefaultClothing> GetFemaleDefalut()
	{
		return standData.default_clothing.FindAll((UserStandResource.UserStandResourceData.DefaultClothing a) => a.sex == "female");
	}

	public List<UserStandResource.UserStandResourceData.DefaultClothing> GetMaleDefalut()
	{
		return standData.default_clothing.FindAll((UserStandResource.UserStandResourceData.DefaultClothing a) => a.sex == "male");
	}
}
