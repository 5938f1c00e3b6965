/*
 * Drives the character edit scene end to end through its own windows, buttons and sliders. SetUp
 * builds the scene's object tree by hand while it is inactive. It fills every empty serialized
 * reference by reflection with a suitable component or a child named after the field, then
 * activates the tree and lets start-up run. Small helpers find a serialized field by name, press
 * the button it holds, and read the buttons a window generated in its scroll content. Lookups that
 * pick a button by position recompute the expected index from the same data tables the windows
 * list. Each test then performs one user task and checks the character, files on disk or the
 * active scene.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using SCENE_EDIT;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using CategoryType = SCENE_EDIT.SceneEditCategoryWindow.CategoryType;

/// <summary>
/// The edit scene's jobs, driven through its own windows and buttons.
/// </summary>
public class EditSceneTests
{
	// ---- set-up: what the edit scene would hold ----

	/// <summary>Starts the game's managers and character, builds the edit scene and runs its set-up.</summary>
	static SceneEdit SetUp()
	{
		TestScene.Fresh();
		TestScene.StartGameMain();

		var root = new GameObject("SceneEdit");
		// While the root is inactive, added components get no Awake or OnEnable, so nothing runs
		// against unfilled references. SetActive(true) further down starts them all once wiring is
		// done.
		root.SetActive(false);
		var scene = Add<SceneEdit>(root);
		Add<SceneEditTextureLoader>(root);
		Wire(Add<SceneEditUIAutoFade>(root));
		var blocker = TestScene.Child(root.transform, "AwakeBlocker");
		blocker.SetActive(false);
		// The blocker child is created inactive before being handed to the scene.
		TestScene.Set(scene, "m_awakeBlocker", blocker);
		// References whose prefab layout the code relies on: named children, a parent, a component.
		var lengthSlider = TestScene.Child(root.transform, "CustomPartsLengthSlider");
		Add<Text>(TestScene.Child(lengthSlider.transform, "FitText"));
		Add<Slider>(TestScene.Child(lengthSlider.transform, "Slider"));
		// With create set, the window is made as a child named after the field and wired, if the
		// scene has none yet.
		var partsCustom = Field<SceneEditPartsCustomWindow>(scene, "m_partsCustomWindow", true);
		TestScene.Set(partsCustom, "m_lengthSliderPrefab", Add<SCENE_EDIT.CUSTOM_PARTS.CustomPartsLengthSlider>(lengthSlider));
		// The rotation handle's gizmo sits on the handle itself.
		var rotation = Field<XYZRotationHandle>(partsCustom, "m_rotationHandle");
		// The partsCustom window's wiring gave the handle a separate child for _myRender. That
		// child is destroyed and a GizmoRender is added on the handle's own object instead.
		UnityEngine.Object.Destroy(rotation._myRender.gameObject);
		rotation._myRender = rotation.gameObject.AddComponent<GizmoRender>();
		var menuItemWindow = Field<SceneEditMenuItemWindow>(scene, "m_menuItemWindow", true);
		// The label is placed at PropCount/Label under the window and then assigned, so both the
		// layout and the reference exist.
		TestScene.Set(menuItemWindow, "m_subPropCountLabel", Add<Text>(TestScene.Child(TestScene.Child(menuItemWindow.transform, "PropCount").transform, "Label")));
		var presets = Field<ColorPresetMgr>(Field<SceneEditColorPaletteWindow>(scene, "m_colorPaletteWindow", true), "m_colorPreset");
		// The preset button is wired and handed to the preset manager as its _prefabPresetButton.
		var presetButton = Add<SceneEditColorPresetButton>(TestScene.Child(presets.transform, "PresetButton"));
		Wire(presetButton);
		TestScene.Set(presets, "_prefabPresetButton", presetButton.gameObject);
		// The scene is wired last. Wire skips fields that already hold a value, so the references
		// set above are kept and not replaced by generic children.
		Wire(scene);
		// The main menu and the edit window are open when the scene starts.
		TestScene.Set(scene.MainMenuUI, "m_isStartWithOpen", true);
		TestScene.Set(scene.EditWindow, "m_isStartWithOpen", true);
		// Activation triggers Awake and Start for the whole tree, now that the main menu and edit
		// window are flagged to open at start.
		root.SetActive(true);
		// Start-up gets 120 frames to settle before any test acts.
		EngineHost.Step(120);
		return scene;
	}

	/// <summary>Adds a component after those it requires, as the editor does.</summary>
	static Component Add(GameObject go, Type type)
	{
		// The lookup includes inherited RequireComponent attributes, and each attribute names up
		// to three types.
		foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
		{
			foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
			{
				// Abstract types cannot be added, and a type already present is not added again.
				if (t != null && !t.IsAbstract && go.GetComponent(t) == null)
				{
					go.AddComponent(t);
				}
			}
		}
		// The requested type goes on last, so its required components are already in place when it
		// is added.
		return go.AddComponent(type);
	}

	static T Add<T>(GameObject go) where T : Component
	{
		return (T)Add(go, typeof(T));
	}

	/// <summary>
	/// Fills the empty serialized references of a game component, as its prefab would: a
	/// component the object holds, else a child made for it (wired in turn), and empty events.
	/// </summary>
	static void Wire(Component c)
	{
		// The loop climbs from the concrete type up to, but not including, MonoBehaviour.
		// DeclaredOnly makes each level list only its own fields, so no field is visited twice.
		for (Type type = c.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				// Only fields Unity would serialize are considered: public ones, or non-public
				// ones marked SerializeField.
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
				{
					continue;
				}
				object value = f.GetValue(c);
				// Unity objects use their overloaded equality, so a destroyed reference counts as
				// empty too; other values use a plain null check.
				if (value is UnityEngine.Object ? (UnityEngine.Object)value != null : value != null)
				{
					continue;
				}
				Type ft = f.FieldType;
				if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(ft))
				{
					// An event field gets a new empty instance, so code can add listeners to it or
					// invoke it.
					f.SetValue(c, Activator.CreateInstance(ft));
				}
				else if (ft == typeof(GameObject))
				{
					f.SetValue(c, TestScene.Child(c.transform, f.Name));
				}
				else if (ft == typeof(Transform) || ft == typeof(RectTransform))
				{
					var go = TestScene.Child(c.transform, f.Name);
					// Adding a RectTransform replaces the child's Transform. The object cast lets
					// both branches of the conditional share one type.
					f.SetValue(c, ft == typeof(RectTransform) ? (object)Add<RectTransform>(go) : go.transform);
				}
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft != typeof(Camera))
				{
					Component own = c.GetComponent(ft);
					// A component the object already holds is reused. If the only match is the
					// component itself, a child is made instead, so the field never points back at
					// its owner.
					if (own == null || own == c)
					{
						own = Add(TestScene.Child(c.transform, f.Name), ft);
						if (own is ScrollRect)
						{
							((ScrollRect)own).content = Add<RectTransform>(TestScene.Child(own.transform, "Content"));
						}
						// Only the game's own components, from SceneEdit's assembly, are wired
						// recursively; engine UI types keep their defaults.
						if (ft.Assembly == typeof(SceneEdit).Assembly)
						{
							Wire(own);
						}
					}
					f.SetValue(c, own);
				}
			}
		}
	}

	/// <summary>A serialized field's value; with create, a wired child is made for an empty one first.</summary>
	static T Field<T>(object o, string name, bool create = false)
	{
		FieldInfo f = TestScene.FindField(o.GetType(), name);
		// The cast treats the value as a Unity object, so create is only meant for component
		// fields.
		if (create && (UnityEngine.Object)f.GetValue(o) == null)
		{
			var owner = (Component)o;
			var comp = Add(TestScene.Child(owner.transform, name), f.FieldType);
			f.SetValue(o, comp);
			Wire(comp);
		}
		return (T)f.GetValue(o);
	}

	static void Click(Component owner, string buttonField, int frames = 30)
	{
		object b = Field<object>(owner, buttonField);
		// The field may hold a Button, a ButtonMgr or a ButtonSelectSystem; the latter two are
		// reduced to their Button. Any other type fails the final cast.
		TestScene.Click(b is Button ? (Button)b : b is ButtonMgr ? ((ButtonMgr)b).Button : ((ButtonSelectSystem)b).Button, frames);
	}

	/// <summary>The active buttons a window built in its scroll content, in list order.</summary>
	static T[] Listed<T>(Component window, string scrollField) where T : Component
	{
		// Passing false skips inactive children, so only shown buttons count, in hierarchy order.
		return Field<ScrollRect>(window, scrollField).content.GetComponentsInChildren<T>(false);
	}

	/// <summary>Opens the edit menu if needed and clicks one of its category buttons.</summary>
	static void OpenCategory(SceneEdit scene, string menuButton)
	{
		// The customise button is pressed only when the edit menu is not already Open.
		if (scene.EditMenuUI.State != rentara.FadePanelBase.PanelState.Open)
		{
			Click(scene.MainMenuUI, "m_buttonCustomize");
		}
		Click(scene.EditMenuUI, menuButton);
	}

	/// <summary>The category window's button for the part, among the enabled entries of the type.</summary>
	static SceneEditCategoryButton CategoryButton(SceneEdit scene, CategoryType type, MPN mpn)
	{
		// The index is the part's position among the enabled rows of that category type, in
		// DataList order. For example, if three rows are enabled and the wanted part is the
		// second, the index is 1. This relies on the window listing its buttons in that order; an
		// absent part gives -1 and the array access throws.
		int index = EditCategoryPartsData.DataList
			.Where(d => EditCategoryPartsData.EnabledList.Contains(d.ID) && d.Type == type)
			.ToList().FindIndex(d => d.Mpn == mpn);
		return Listed<SceneEditCategoryButton>(scene.CategoryWindow, "m_scrollView")[index];
	}

	static SceneEditMenuItemContentButton ItemButton(SceneEdit scene, string menuFileName)
	{
		// ItemFileNameDic maps a menu file name to its button's index in ItemButtonList.
		return scene.MenuItemWindow.ItemButtonList[EditMenuItemData.ItemFileNameDic[menuFileName]];
	}

	// ---- the jobs ----

	[Fact]
	public void PickingAnItemPutsItOnThePartAndTattoosStack()
	{
		var scene = SetUp();
		Maid maid = scene.EditMaid;

		OpenCategory(scene, "m_buttonDressParts");
		TestScene.Click(CategoryButton(scene, CategoryType.DRESS_PARTS, MPN.wear).Button);
		TestScene.Click(ItemButton(scene, "wear_edit_b.menu").Button, 60);
		// Picking an item in the wear category puts that menu on the main wear prop. The item
		// click waits 60 frames for the menu to apply.
		Assert.Equal("wear_edit_b.menu", maid.GetProp(MPN.wear).strFileName);

		Click(scene.EditMenuUI, "m_buttonBodyParts");
		TestScene.Click(CategoryButton(scene, CategoryType.BODY_PARTS, MPN.acctatoo).Button);
		TestScene.Click(ItemButton(scene, "acctatoo_edit_a.menu").Button, 60);
		TestScene.Click(ItemButton(scene, "acctatoo_edit_b.menu").Button, 60);
		// Tattoo picks do not replace each other but fill sub-prop slots 0 and 1 in the order they
		// were picked.
		Assert.Equal("acctatoo_edit_a.menu", maid.GetSubProp(MPN.acctatoo, 0).strFileName);
		Assert.Equal("acctatoo_edit_b.menu", maid.GetSubProp(MPN.acctatoo, 1).strFileName);
	}

	[Fact]
	public void AtTheTattooLimitANewPickReplacesTheNewest()
	{
		var scene = SetUp();
		// The limit is lowered to two, so the third pick below meets it.
		scene.SubPropMax = 2;

		OpenCategory(scene, "m_buttonBodyParts");
		TestScene.Click(CategoryButton(scene, CategoryType.BODY_PARTS, MPN.acctatoo).Button);
		foreach (string file in new[] { "acctatoo_edit_a.menu", "acctatoo_edit_b.menu", "acctatoo_edit_c.menu" })
		{
			TestScene.Click(ItemButton(scene, file).Button, 60);
		}

		Assert.Equal("acctatoo_edit_a.menu", scene.EditMaid.GetSubProp(MPN.acctatoo, 0).strFileName);
		// At the limit, the third pick overwrote slot 1, the newest, while slot 0 kept the first
		// pick. The count label then reports 2 of 2.
		Assert.Equal("acctatoo_edit_c.menu", scene.EditMaid.GetSubProp(MPN.acctatoo, 1).strFileName);
		Assert.Equal("選択 2/2", Field<Text>(scene.MenuItemWindow, "m_subPropCountLabel").text);
	}

	[Fact]
	public void WornMixedCaseVariantsAreFoundAndColoursCarryOver()
	{
		var scene = SetUp();
		Maid maid = scene.EditMaid;
		// The worn files are mixed-case colour variants, not the parent items the edit window
		// lists.
		maid.SetProp(MPN.wear, "wear_edit_b_Red.menu", 0);
		maid.SetProp(MPN.eye, "eye_edit_a_Blue.menu", 0);
		// AllProcProp applies the set props, and the 60 frames let them load before the window
		// reads them.
		maid.AllProcProp();
		EngineHost.Step(60);

		// The worn variant's parent is selected and its variant list shown.
		OpenCategory(scene, "m_buttonDressParts");
		TestScene.Click(CategoryButton(scene, CategoryType.DRESS_PARTS, MPN.wear).Button);
		Assert.True(ItemButton(scene, "wear_edit_b.menu").IsSelected);
		// The parent item is matched from the worn variant and shown as selected, with exactly one
		// variant under it.
		Assert.Single(Listed<SceneEditMenuItemContentButton>(scene.MenuItemWindow, "m_subScrollView"));

		// So is the worn colour's folder; another folder keeps the colour.
		Click(scene.EditMenuUI, "m_buttonBodyParts");
		TestScene.Click(CategoryButton(scene, CategoryType.BODY_PARTS, MPN.folder_eye).Button);
		Assert.True(ItemButton(scene, "folder_eye_edit_a.menu").IsSelected);
		Assert.Equal(2, Listed<SceneEditMenuItemContentButton>(scene.MenuItemWindow, "m_subScrollView").Length);
		TestScene.Click(ItemButton(scene, "folder_eye_edit_b.menu").Button, 60);
		// Switching to another folder keeps the worn colour suffix: eye_edit_a_Blue becomes
		// eye_edit_b_Blue.
		Assert.Equal("eye_edit_b_Blue.menu", maid.GetProp(MPN.eye).strFileName);
	}

	[Fact]
	public void PartsCustomButtonsOpenOnlyForWhatIsWorn()
	{
		var scene = SetUp();

		OpenCategory(scene, "m_buttonPartsCustom");
		// The parts-custom menu lists three category buttons, and the tattoo one stays disabled
		// while no tattoo is worn.
		Assert.Equal(3, Listed<SceneEditCategoryButton>(scene.CategoryWindow, "m_scrollView").Length);
		Assert.False(CategoryButton(scene, CategoryType.CUSTOM_PARTS, MPN.acctatoo).Button.interactable);

		scene.EditMaid.SetSubProp(MPN.acctatoo, 0, "acctatoo_edit_a.menu");
		scene.EditMaid.AllProcProp();
		// Leaving for another menu and coming back shows the category list again after the tattoo
		// was added, and the tattoo button is now enabled.
		Click(scene.EditMenuUI, "m_buttonBodyParts");
		Click(scene.EditMenuUI, "m_buttonPartsCustom");
		Assert.True(CategoryButton(scene, CategoryType.CUSTOM_PARTS, MPN.acctatoo).Button.interactable);
	}

	[Fact]
	public void PaletteChangesAColourAndPresetsSaveLoadAndDelete()
	{
		var scene = SetUp();
		MaidParts parts = scene.EditMaid.Parts;
		var palette = scene.ColorPaletteWindow;

		palette.ColorPaletteShow(MaidParts.PARTS_COLOR.EYE_BROW);
		EngineHost.Step(30);
		Field<Slider>(palette, "m_hueSlider").value = 120;
		// Moving the hue slider changes the part colour at once, with no confirm step.
		Assert.Equal(120, parts.GetPartsColor(MaidParts.PARTS_COLOR.EYE_BROW).m_nMainHue);

		var presets = Field<ColorPresetMgr>(palette, "m_colorPreset");
		Click(palette, "m_buttonPreset");
		// With the preset list open, clicking the first slot saves the current colour into it.
		TestScene.Click(Listed<SceneEditColorPresetButton>(presets, "_scrollRectPreset")[0].Button);
		string file = Path.Combine(SceneEdit.SaveFilePath, "ColorPreset.csv");
		// The saved line begins with 1 while the slot holds a preset, and with 0 after deletion,
		// followed here by the hue 120.
		Assert.StartsWith("1,120,", File.ReadAllLines(file)[0]);

		Click(palette, "m_buttonMainColor");
		Field<Slider>(palette, "m_hueSlider").value = 30;
		Click(palette, "m_buttonPreset");
		Click(presets, "_buttonLoad");
		// In load mode, clicking slot 0 restores hue 120 over the 30 set just before.
		TestScene.Click(Listed<SceneEditColorPresetButton>(presets, "_scrollRectPreset")[0].Button);
		Assert.Equal(120, parts.GetPartsColor(MaidParts.PARTS_COLOR.EYE_BROW).m_nMainHue);

		Click(presets, "_buttonDelete");
		// Deleting takes two clicks on the same slot.
		TestScene.Click(Listed<SceneEditColorPresetButton>(presets, "_scrollRectPreset")[0].Button);
		TestScene.Click(Listed<SceneEditColorPresetButton>(presets, "_scrollRectPreset")[0].Button);
		Assert.StartsWith("0,", File.ReadAllLines(file)[0]);
	}

	[Fact]
	public void BodyFigureSliderSetsTheBodyValue()
	{
		var scene = SetUp();

		OpenCategory(scene, "m_buttonBodyFigure");
		TestScene.Click(Listed<SceneEditCategoryButton>(scene.CategoryWindow, "m_scrollView")[0].Button);
		// The height slider is found by its label text, which must equal the label the body figure
		// data gives for sintyou.
		SceneEditBodyFigureSlider slider = scene.BodyFigureWindow.GetComponentsInChildren<SceneEditBodyFigureSlider>(false)
			.First(s => s.Label.text == EditCategoryBodyFigureData.DataList[0].MpnDic[MPN.sintyou]);
		slider.Slider.value = 70;
		EngineHost.Step(30);

		// The slider value 70 is written unchanged to the height prop.
		Assert.Equal(70, scene.EditMaid.GetProp(MPN.sintyou).value);

		// The bust slider's negative end, -30, stands for the small-bust prop at 100.
		scene.EditMaid.SetProp(MPN.MuneL, 0);
		scene.EditMaid.SetProp(MPN.MuneS, 50);
		TestScene.Click(Listed<SceneEditCategoryButton>(scene.CategoryWindow, "m_scrollView")[1].Button);
		slider = scene.BodyFigureWindow.GetComponentsInChildren<SceneEditBodyFigureSlider>(false)
			.First(s => s.Label.text == EditCategoryBodyFigureData.DataList[1].MpnDic[MPN.MuneL]);
		// The small-bust prop at 50, half of 100, shows as half of -30 on the slider, which gives
		// -15.
		Assert.Equal(-15f, slider.Slider.value);
	}

	static SceneEditCharacterPresetButton[] OpenPresets(SceneEdit scene, SceneEditCharacterPresetWindow.PresetMode mode)
	{
		// The category button's index is the mode's position among the enabled preset rows, the
		// same order the window lists them in.
		var data = EditCategoryCharaPresetData.DataList.Where(d => EditCategoryCharaPresetData.EnabledList.Contains(d.Id)).ToList();
		TestScene.Click(Listed<SceneEditCategoryButton>(scene.CategoryWindow, "m_scrollView")[data.FindIndex(d => d.Mode == mode)].Button);
		return Listed<SceneEditCharacterPresetButton>(scene.CharacterPresetWindow, "m_scrollView");
	}

	[Fact]
	public void CharacterPresetSavesOverwritesLoadsAndDeletes()
	{
		var scene = SetUp();
		Maid maid = scene.EditMaid;
		CharacterMgr mgr = GameMain.Instance.CharacterMgr;
		// The stock presets are recorded so the preset made here can be told apart from them, and
		// so the list can be compared after deletion.
		var stock = mgr.PresetListLoad().Select(p => p.strFileName).ToList();
		Func<SceneEditCharacterPresetButton[], SceneEditCharacterPresetButton> mine = buttons =>
			buttons[Field<System.Collections.Generic.List<CharacterMgr.Preset>>(scene.CharacterPresetWindow, "m_presetList").FindIndex(p => !stock.Contains(p.strFileName))];
		OpenCategory(scene, "m_buttonPreset");

		maid.SetProp(MPN.sintyou, 20);
		// The last button in save mode saves a new preset, so the count grows by one.
		TestScene.Click(OpenPresets(scene, SceneEditCharacterPresetWindow.PresetMode.SAVE_MODE_ALL).Last().Button, 60);
		Assert.Equal(stock.Count + 1, mgr.PresetListLoad().Count);

		maid.SetProp(MPN.sintyou, 40);
		var saved = mine(OpenPresets(scene, SceneEditCharacterPresetWindow.PresetMode.SAVE_MODE_ALL));
		TestScene.Click(saved.Button);
		// Two clicks on the existing preset overwrite it, so the count stays the same.
		TestScene.Click(saved.Button, 60);
		Assert.Equal(stock.Count + 1, mgr.PresetListLoad().Count);

		maid.SetProp(MPN.sintyou, 90);
		TestScene.Click(mine(OpenPresets(scene, SceneEditCharacterPresetWindow.PresetMode.LOAD_MODE_ALL)).Button, 120);
		// Loading the saved preset brings back height 40 over the 90 just set.
		Assert.Equal(40, maid.GetProp(MPN.sintyou).value);

		var doomed = mine(OpenPresets(scene, SceneEditCharacterPresetWindow.PresetMode.DELETE_MODE));
		TestScene.Click(doomed.Button);
		TestScene.Click(doomed.Button, 60);
		// After deletion, the preset list matches the stock file names exactly again.
		Assert.Equal(stock, mgr.PresetListLoad().Select(p => p.strFileName).ToList());
	}

	[Fact]
	public void PartsCustomChangesHairLengthAttachPointAndOpacity()
	{
		var scene = SetUp();
		Maid maid = scene.EditMaid;
		var window = scene.PartsCustomWindow;
		maid.SetProp(MPN.hairf, "hairf_edit_a.menu", 0);
		maid.SetProp(MPN.acchead, "_i_acchead001.menu", 0);
		maid.SetSubProp(MPN.acctatoo, 0, "acctatoo_edit_a.menu");
		maid.AllProcProp();
		EngineHost.Step(60);

		OpenCategory(scene, "m_buttonPartsCustom");
		TestScene.Click(CategoryButton(scene, CategoryType.CUSTOM_PARTS, MPN.hairf).Button);
		var length = window.GetComponentsInChildren<SCENE_EDIT.CUSTOM_PARTS.CustomPartsLengthSlider>(false).First();
		length.Slider.value = 30;
		var hair = maid.body0.GetHairLengthListFromMPN(MPN.hairf).Values.First();
		// The length slider at 30 gives a length rate of 0.3, compared to three decimal places.
		Assert.Equal(0.3f, hair.GetLengthRate(), 3);

		Click(window, "m_buttonOK");
		OpenCategory(scene, "m_buttonPartsCustom");
		TestScene.Click(CategoryButton(scene, CategoryType.CUSTOM_PARTS, MPN.acchead).Button);
		var point = maid.body0.GetAttachPointListFromMPN(MPN.acchead)[0];
		// The position handle is moved by calling OnHandleMove directly with a world position. The
		// attach point must end up within 0.001 of that position.
		Field<XYZPositionHandle>(window, "m_positionHandle").OnHandleMove(new Vector3(0.1f, 1.5f, 0.2f));
		Vector3 pos; Quaternion rot; Vector3 scale;
		maid.body0.GetAttachPointWorld(point.Key, point.Value, out pos, out rot, out scale);
		Assert.True(Vector3.Distance(new Vector3(0.1f, 1.5f, 0.2f), pos) < 0.001f);

		Click(window, "m_buttonOK");
		OpenCategory(scene, "m_buttonPartsCustom");
		TestScene.Click(CategoryButton(scene, CategoryType.CUSTOM_PARTS, MPN.acctatoo).Button);
		Field<Slider>(window, "m_sliderColor").value = 0.25f;
		// The colour slider sets the tattoo's texture alpha multiplier to the same value.
		Assert.Equal(0.25f, maid.GetSubProp(MPN.acctatoo, 0).fTexMulAlpha, 3);
	}

	[Fact]
	public void PartsCustomDropsThePreviousPartsEditPoints()
	{
		var scene = SetUp();
		var window = scene.PartsCustomWindow;
		scene.EditMaid.SetProp(MPN.acchead, "_i_acchead001.menu", 0);
		scene.EditMaid.AllProcProp();
		EngineHost.Step(60);
		OpenCategory(scene, "m_buttonPartsCustom");
		TestScene.Click(CategoryButton(scene, CategoryType.CUSTOM_PARTS, MPN.acchead).Button);
		var grid = Field<GridLayoutGroup>(window, "m_gridEditPoint");
		// The head accessory shows exactly one edit-point button.
		Assert.Single(grid.GetComponentsInChildren<SceneEditPartsCustomEditPointContentButton>(false));

		// A part with no tattoo worn has no overlay to edit, so no edit point is left to click.
		Click(window, "m_buttonOK");
		window.Open(MPN.acctatoo);
		EngineHost.Step(30);
		// Opening the tattoo part with no tattoo worn leaves no button from the previous part
		// behind.
		Assert.Empty(grid.GetComponentsInChildren<SceneEditPartsCustomEditPointContentButton>(false));
	}

	[Fact]
	public void DraggingTheRotationRingTurnsTheAttachPointAndLocksTheCamera()
	{
		var scene = SetUp();
		Maid maid = scene.EditMaid;
		var window = scene.PartsCustomWindow;
		maid.SetProp(MPN.acchead, "_i_acchead001.menu", 0);
		maid.AllProcProp();
		EngineHost.Step(60);
		OpenCategory(scene, "m_buttonPartsCustom");
		TestScene.Click(CategoryButton(scene, CategoryType.CUSTOM_PARTS, MPN.acchead).Button, 60);
		// Opening the parts-custom view of a part has stopped the character's animation.
		Assert.False(maid.IsAnimationEnabled());
		Click(window, "m_buttonHandleChange");
		var point = maid.body0.GetAttachPointListFromMPN(MPN.acchead)[0];
		Vector3 pos; Quaternion rot; Vector3 scale;
		maid.body0.GetAttachPointWorld(point.Key, point.Value, out pos, out rot, out scale);

		// A quarter turn along the ring about the handle's z axis, from one diagonal to the next.
		Transform handle = Field<XYZRotationHandle>(window, "m_rotationHandle").transform;
		float radius = handle.GetComponent<GizmoRender>().m_fRingRadius;
		// The expected result is the starting rotation turned 90 degrees about the handle's
		// forward axis. The drag runs along the ring from the upper-right diagonal to the
		// upper-left one, a 45 to 135 degree sweep.
		Quaternion turned = Quaternion.AngleAxis(90f, handle.forward) * rot;
		Vector2 from = Camera.main.WorldToScreenPoint(handle.position + (handle.right + handle.up).normalized * radius);
		Vector2 to = Camera.main.WorldToScreenPoint(handle.position + (handle.up - handle.right).normalized * radius);
		var uoc = GameMain.Instance.MainCamera.UOCamera;
		Input.SetTouches(new Touch { phase = TouchPhase.Began, position = from });
		EngineHost.Step();
		// The press on the ring switches the orbit camera off, so the drag turns the part and not
		// the camera.
		Assert.False(uoc.enabled);
		Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = to });
		EngineHost.Step();
		Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = to });
		EngineHost.Step();

		// Releasing the touch switches the camera back on.
		Assert.True(uoc.enabled);
		maid.body0.GetAttachPointWorld(point.Key, point.Value, out pos, out rot, out scale);
		// The absolute value of the dot product is used because q and -q describe the same
		// rotation. Above 0.9999 means the two rotations agree almost exactly.
		Assert.True(Mathf.Abs(Quaternion.Dot(turned, rot)) > 0.9999f);
	}

	[Fact]
	public void HairPaletteColoursTheHairAndHairPresetsKeepTheOutline()
	{
		var scene = SetUp();
		var palette = scene.ColorPaletteWindow;
		MaidParts parts = scene.EditMaid.Parts;
		OpenCategory(scene, "m_buttonBodyParts");
		TestScene.Click(CategoryButton(scene, CategoryType.BODY_PARTS, MPN.hairf).Button);
		TestScene.Click(ItemButton(scene, "hairf_edit_a.menu").Button, 60);
		TestScene.Click(Listed<SceneEditMenuItemContentButton>(scene.MenuItemWindow, "m_subScrollView")[1].Button, 60);
		// The second sub-item in the list is the brown variant of the picked hair.
		Assert.Equal("hairf_edit_a_brown.menu", scene.EditMaid.GetProp(MPN.hairf).strFileName);

		Material hair = scene.EditMaid.body0.GetSlot("hairF").obj.GetComponent<Renderer>().sharedMaterial;
		// The hair colour is read from pixel 200 of the material's _InfinityColor texture. A
		// change in that pixel shows the palette reached the rendered hair.
		Func<Color32> shade = () => ((Texture2D)hair.GetTexture("_InfinityColor")).GetPixels32()[200];
		Color32 before = shade();
		Field<Slider>(palette, "m_hueSlider").value = 120;
		Assert.NotEqual(before, shade());

		// Saved from the outline's palette, a hair preset holds the hair and its outline.
		var presets = Field<ColorPresetMgr>(palette, "m_colorPreset");
		Click(palette, "m_buttonOutlineColor");
		Field<Slider>(palette, "m_hueSlider").value = 60;
		Click(palette, "m_buttonPreset");
		// The preset is saved while the outline colour is shown.
		TestScene.Click(Listed<SceneEditColorPresetButton>(presets, "_scrollRectPreset")[0].Button);
		Click(palette, "m_buttonMainColor");
		Field<Slider>(palette, "m_hueSlider").value = 30;
		Click(palette, "m_buttonOutlineColor");
		Field<Slider>(palette, "m_hueSlider").value = 30;
		Click(palette, "m_buttonPreset");
		Click(presets, "_buttonLoad");
		TestScene.Click(Listed<SceneEditColorPresetButton>(presets, "_scrollRectPreset")[0].Button);
		// Loading that preset restores the main hair hue and the outline hue together.
		Assert.Equal(120, parts.GetPartsColor(MaidParts.PARTS_COLOR.HAIR).m_nMainHue);
		Assert.Equal(60, parts.GetPartsColor(MaidParts.PARTS_COLOR.HAIR_OUTLINE).m_nMainHue);
	}

	[Fact]
	public void RandomChangesOnlyTheChosenParts()
	{
		var scene = SetUp();
		Maid maid = scene.EditMaid;
		string shoes = maid.GetProp(MPN.shoes).strFileName;

		OpenCategory(scene, "m_buttonRandom");
		var listed = Listed<SceneEditCategoryButton>(scene.RandomWindow, "m_scrollView");
		Click(scene.RandomWindow, "m_buttonAllDisable");
		TestScene.Click(listed[EditRandomData.DataList.FindIndex(d => d.Mpn == MPN.hairf)].Button);
		// With every part disabled except hair, Execute randomises only hair.
		Click(scene.RandomWindow, "m_buttonExecute", 60);

		var hairs = EditMenuItemData.ItemMenuDic[MPN.hairf].Where(i => !i.IsDelete).Select(i => i.MenuFileName);
		// The new hair is only required to be a non-deleted hair item, since a random pick may
		// repeat the old one.
		Assert.Contains(maid.GetProp(MPN.hairf).strFileName, hairs);
		Assert.Equal(shoes, maid.GetProp(MPN.shoes).strFileName);

		Click(scene.RandomWindow, "m_buttonBack");
		// Going back writes the selection to RandomPreset.csv, where hair is stored as
		// "hairf,True".
		Assert.Contains("hairf,True", File.ReadAllLines(Path.Combine(SceneEdit.SaveFilePath, "RandomPreset.csv")));
	}

	[Fact]
	public void PoseButtonPlaysThePose()
	{
		var scene = SetUp();

		Click(scene.MainMenuUI, "m_buttonPose");
		TestScene.Click(Listed<SceneEditPoseButton>(scene.PoseWindow, "m_scrollView")[1].Button, 60);

		EditPoseData pose = EditPoseData.DataList.Where(d => EditPoseData.EnabledList.Contains(d.ID)).ElementAt(1);
		// The second button matches the second enabled pose row. The motion name is lower-cased
		// for the IsPlaying check.
		Assert.True(scene.EditMaid.body0.GetAnimation().IsPlaying(pose.MotionFileName.ToLower()));
	}

	[Fact]
	public void BackgroundButtonChangesTheBackground()
	{
		var scene = SetUp();

		Click(scene.MainMenuUI, "m_buttonBg");
		TestScene.Click(Listed<SceneEditCategoryButton>(scene.BgWindow, "m_scrollView")[1].Button, 60);

		// The background list uses DataList positions directly, so button 1 matches DataList[1].
		Assert.Equal(EditBgData.DataList[1].Name, GameMain.Instance.BgMgr.GetBGName());
	}

	[Fact]
	public void OptionMenuTogglesEyeToCameraAndAutoCamera()
	{
		var scene = SetUp();
		Click(scene.MainMenuUI, "m_buttonOption");

		Click(scene.OptionMenuUI, "m_buttonEyeToCam");
		Assert.False(scene.IsUseEyeToCam);
		Assert.False(scene.EditMaid.body0.boEyeToCam);
		Click(scene.OptionMenuUI, "m_buttonEyeToCam");
		// The button toggles: the first click turns looking at the camera off, the second turns it
		// on again.
		Assert.True(scene.EditMaid.body0.boEyeToCam);

		Click(scene.OptionMenuUI, "m_buttonAutoCam");
		Assert.False(scene.IsUseAutoCam);
		var support = scene.GetComponent<WfCameraMoveSupport>();
		float distance = support.distance;
		scene.LookToBody(0f);
		EngineHost.Step(60);
		// With the auto camera off, LookToBody leaves the camera distance unchanged.
		Assert.Equal(distance, support.distance);
	}

	[Fact]
	public void ViewModeHidesTheEditWindowAndTheUiFadesWhenLeft()
	{
		var scene = SetUp();

		Click(scene.MainMenuUI, "m_buttonView");
		Assert.True(scene.MainMenuUI.IsViewMode);
		// View mode dims the main menu to half opacity and takes the edit window out of its Open
		// state; a second click reverses both.
		Assert.Equal(0.5f, scene.MainMenuUI.Alpha);
		Assert.NotEqual(rentara.FadePanelBase.PanelState.Open, scene.EditWindow.State);
		Click(scene.MainMenuUI, "m_buttonView");
		Assert.False(scene.MainMenuUI.IsViewMode);
		Assert.Equal(rentara.FadePanelBase.PanelState.Open, scene.EditWindow.State);

		// A touch off the UI starts the fade; with auto fade switched off, one does nothing.
		var canvas = Field<CanvasGroup>(scene.UIAutoFade, "_canvasRoot");
		// The EventSystem lets the scene test the touch against the UI. The point (5, 5) is
		// assumed to hit no UI element.
		Add<UnityEngine.EventSystems.EventSystem>(new GameObject("EventSystem"));
		Action touchWorld = () =>
		{
			Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = new Vector2(5f, 5f) });
			EngineHost.Step();
			Input.SetTouches();
			// Touches are cleared, then the engine waits the auto view-mode time at 60 frames per
			// second plus 60 spare frames. For example, a two-second wait gives 180 frames.
			EngineHost.Step((int)(scene.AutoViewModeWaitTimeSec * 60) + 60);
		};
		touchWorld();
		// The touch off the UI faded the canvas to half opacity.
		Assert.Equal(0.5f, canvas.alpha);
		scene.UIAutoFade.SetEnable(false);
		// Switching auto fade off restores full opacity at once.
		Assert.Equal(1f, canvas.alpha);
		touchWorld();
		Assert.Equal(1f, canvas.alpha);
	}

	[Fact]
	public void SaveAndExitWritesTheCharacterAndLoadsMain()
	{
		var scene = SetUp();
		CharacterMgr mgr = GameMain.Instance.CharacterMgr;
		Maid maid = scene.EditMaid;
		maid.Status = new MaidStatus();
		maid.Status.m_firstName = "Edit";
		SceneEdit.GUID = Guid.NewGuid().ToString("N");
		// The character is saved under a fresh GUID before the edit, so the file starts with the
		// unedited height.
		mgr.MaidFileSave("20260101000000_MaidData_" + SceneEdit.GUID, maid);
		maid.SetProp(MPN.sintyou, 77);

		Click(scene.MainMenuUI, "m_buttonExitAndSave");
		var dialog = UnityEngine.Object.FindObjectOfType<uGUISystemDialog>();
		TestScene.Click(Field<Button>(dialog, "m_ButtonYes"));
		// The first Yes answers the save question, and the second confirms leaving. The 120 frames
		// cover the change of scene.
		TestScene.Click(Field<Button>(dialog, "m_ButtonYes"), 120);

		Assert.Equal("SceneMain", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		var file = mgr.GetMaidDataByGuid(SceneEdit.GUID);
		// The saved file carries the edited height 77.
		Assert.Equal(77, file.preset.listMprop.First(p => p.idx == (int)MPN.sintyou).value);
	}
	[Fact]
	public void ExitWithoutSavingLeavesTheFileAsItWas()
	{
		var scene = SetUp();
		Maid maid = scene.EditMaid;
		maid.Status = new MaidStatus();
		SceneEdit.GUID = Guid.NewGuid().ToString("N");
		maid.SetProp(MPN.sintyou, 40);
		GameMain.Instance.CharacterMgr.MaidFileSave("20260101000000_MaidData_" + SceneEdit.GUID, maid);
		maid.SetProp(MPN.sintyou, 77);

		Click(scene.MainMenuUI, "m_buttonExitAndSave");
		var dialog = UnityEngine.Object.FindObjectOfType<uGUISystemDialog>();
		// No declines saving, and the following Yes still confirms leaving.
		TestScene.Click(Field<Button>(dialog, "m_ButtonNo"));
		TestScene.Click(Field<Button>(dialog, "m_ButtonYes"), 120);

		Assert.Equal("SceneMain", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		var file = GameMain.Instance.CharacterMgr.GetMaidDataByGuid(SceneEdit.GUID);
		// The file keeps the height 40 written before the edit.
		Assert.Equal(40, file.preset.listMprop.First(p => p.idx == (int)MPN.sintyou).value);
	}
}
