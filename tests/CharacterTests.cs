/*
 * Checks the character side against a fresh save. The tests cover a stock maid loading its body
 * and default items, and props applied into body slots. They also cover saving and loading
 * character files and presets, item rules, attach-point offsets, prop serialisation, face blends,
 * hand IK, body offsets and thumbnail cards. Each test calls TestScene.Fresh and then
 * TestScene.StartCharacterMgr, and most take a ready maid from TestScene.ActiveMaid by slot
 * number. Props set with SetProp are followed by AllProcProp before slots are read. Engine frames
 * run only when EngineHost.Step is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterTests
{
	/// <summary>
	/// goSlot is indexed by SlotID's numeric value. An empty slot has a null obj and gives null, so
	/// tests can assert that an item is gone. With _i_hairt001.menu set, the hairT slot's object is
	/// named hairt001.
	/// </summary>
	static string ItemIn(Maid maid, TBody.SlotID slot)
	{
		TBodySkin skin = maid.body0.goSlot[(int)slot];
		return skin.obj == null ? null : skin.obj.name;
	}

	[Fact]
	public void StockMaidActivatedEndsNotBusyWithBonesAndDefaultItems()
	{
		TestScene.Fresh();
		CharacterMgr mgr = TestScene.StartCharacterMgr();
		// Console output is captured so the engine's log can be scanned. It is put back in
		// finally, so a failing step does not leave later tests writing into this StringWriter.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		Maid maid;
		try
		{
			maid = mgr.AddStockMaid();
			mgr.SetActiveMaid(maid, 0);
			maid.Visible = true;
			// The maid is busy loading right after it is shown, so the loop below has something to
			// wait for.
			Assert.True(maid.IsBusy);

			// At most 600 steps, stopping as soon as loading ends. The 10 steps after it let the
			// first finished frames run.
			for (int i = 0; i < 600 && maid.IsBusy; i++)
			{
				EngineHost.Step();
			}
			EngineHost.Step(10);
		}
		finally
		{
			Console.SetOut(console);
		}

		// The engine logs what the frames threw; the build and the first frames log no fault.
		Assert.DoesNotContain("Exception:", log.ToString());
		Assert.DoesNotContain("Error:", log.ToString());
		Assert.DoesNotContain("Warning:", log.ToString());
		Assert.False(maid.IsBusy);
		Assert.False(mgr.IsBusy());
		Assert.Same(maid, mgr.GetMaid(0));
		Assert.True(maid.body0.isLoadedBody);
		// The head must sit under the maid's transform and above the left toe, which means the
		// skeleton is built and standing.
		Transform head = maid.body0.GetBone("Bip01 Head");
		Assert.True(head.IsChildOf(maid.transform));
		Assert.True(maid.body0.GetBone("Bip01 L Toe0").position.y < head.position.y);
		Assert.Equal("body001", ItemIn(maid, TBody.SlotID.body));
		Assert.Equal("face001", ItemIn(maid, TBody.SlotID.head));
		Assert.Equal("hairf001", ItemIn(maid, TBody.SlotID.hairF));
		Assert.Equal("wear001", ItemIn(maid, TBody.SlotID.wear));
		Assert.Equal("pants030", ItemIn(maid, TBody.SlotID.panz));
		// With no hair-tail item, the slot is empty while the prop holds the removal menu
		// _i_hairt_del.menu.
		Assert.Null(ItemIn(maid, TBody.SlotID.hairT));
		Assert.Equal("_i_hairt_del.menu", maid.GetProp(MPN.hairt).strFileName);
		Assert.True(maid.body0.goSlot[(int)TBody.SlotID.wear].obj.activeSelf);
		// The first finished frame starts the idle motion.
		Assert.Equal("maid_stand01.anm", maid.body0.LastAnimeFN);
	}

	[Fact]
	public void SetPropOfAnItemAndAllProcPropPutsItInItsSlot()
	{
		TestScene.Fresh();
		CharacterMgr mgr = TestScene.StartCharacterMgr();
		Maid maid = TestScene.ActiveMaid(mgr, 0);

		maid.SetProp(MPN.hairt, "_i_hairt001.menu", 0);
		maid.AllProcProp();

		Assert.Equal("hairt001", ItemIn(maid, TBody.SlotID.hairT));
		List<KeyValuePair<TBody.SlotID, string>> aps = maid.body0.GetAttachPointListFromMPN(MPN.hairt);
		// The hair-tail item lists exactly one attach point, and it is on the head slot.
		Assert.Equal(new KeyValuePair<TBody.SlotID, string>(TBody.SlotID.head, "後頭部"), Assert.Single(aps));
		Assert.Contains("ツインテール", maid.body0.GetHairLengthListFromMPN(MPN.hairt).Keys);
		// The twin tails sit on their attach point on the head.
		Vector3 pos, scale;
		Quaternion rot;
		maid.body0.GetAttachPointWorld(TBody.SlotID.head, "後頭部", out pos, out rot, out scale);
		// The 0.0001 tolerance allows for float rounding between the item's transform and the
		// attach point read back.
		Assert.True((maid.body0.goSlot[(int)TBody.SlotID.hairT].obj_tr.position - pos).magnitude < 0.0001f);
	}

	[Fact]
	public void SavedMaidLoadsBackWithNamesPropsAndColours()
	{
		TestScene.Fresh();
		CharacterMgr mgr = TestScene.StartCharacterMgr();
		Maid maid = TestScene.ActiveMaid(mgr, 0);
		// A new MaidStatus, so the names written here are the only ones saved.
		maid.Status = new MaidStatus();
		maid.Status.m_lastName = "山田";
		maid.Status.m_firstName = "花子";
		maid.SetProp(MPN.MuneL, 77);
		maid.SetProp(MPN.wear, "_i_wear002.menu", 0);
		maid.SetProp(MPN.hairt, "_i_hairt001.menu", 0);
		// The colour is read, changed and set back through SetPartsColor, all before AllProcProp.
		MaidParts.PartsColor col = maid.Parts.GetPartsColor(MaidParts.PARTS_COLOR.HAIR);
		col.m_nMainHue = 123;
		col.m_bUse = true;
		maid.Parts.SetPartsColor(MaidParts.PARTS_COLOR.HAIR, col);
		maid.AllProcProp();
		// The length rate is set after AllProcProp, once the twin-tail item is present. It is
		// expected back to 3 decimal places after loading.
		maid.body0.GetHairLengthListFromMPN(MPN.hairt)["ツインテール"].SetLengthRate(0.8f);

		// Format N gives 32 hex digits without hyphens. The file name carries the guid after the
		// time stamp and name, and the listed record must report that same guid.
		string guid = Guid.NewGuid().ToString("N");
		Assert.True(mgr.MaidFileSave("20240101120000_TestMaid_" + guid, maid));

		// Only the saved file is expected in the list here, not the three defaults a first run
		// lists.
		CharacterMgr.MaidFileData data = Assert.Single(mgr.MaidFileListLoad());
		Assert.Equal(guid, data.guid);
		Assert.NotNull(data.preset.texThum);
		// Loaded into slot 1 with a fresh status, so every checked value has to come from the
		// file.
		Maid other = TestScene.ActiveMaid(mgr, 1);
		other.Status = new MaidStatus();
		Assert.True(mgr.MaidFileLoad(data, other));

		Assert.Equal("山田", other.Status.m_lastName);
		Assert.Equal("花子", other.Status.m_firstName);
		Assert.Equal(77, other.GetProp(MPN.MuneL).value);
		Assert.Equal("_i_wear002.menu", other.GetProp(MPN.wear).strFileName);
		Assert.Equal("wear002", ItemIn(other, TBody.SlotID.wear));
		Assert.Equal("hairt001", ItemIn(other, TBody.SlotID.hairT));
		Assert.Equal(0.8f, other.body0.GetHairLengthListFromMPN(MPN.hairt)["ツインテール"].GetLengthRate(), 3);
		MaidParts.PartsColor loaded = other.Parts.GetPartsColor(MaidParts.PARTS_COLOR.HAIR);
		Assert.Equal(123, loaded.m_nMainHue);
		Assert.True(loaded.m_bUse);
		// Skin brightness was never changed, so it only has to match between the two maids.
		Assert.Equal(maid.Parts.GetPartsColor(MaidParts.PARTS_COLOR.SKIN).m_nMainBrightness, other.Parts.GetPartsColor(MaidParts.PARTS_COLOR.SKIN).m_nMainBrightness);
	}

	[Fact]
	public void PresetSavesListsAppliesToAnotherMaidAndDeletes()
	{
		TestScene.Fresh();
		CharacterMgr mgr = TestScene.StartCharacterMgr();
		Maid maid = TestScene.ActiveMaid(mgr, 0);
		maid.SetProp(MPN.megane, "_i_megane001.menu", 0);
		maid.SetProp(MPN.bra, "bra031_i_.menu", 0);
		maid.SetProp(MPN.sintyou, 70);
		maid.AllProcProp();

		// Saved as a Wear preset, then found in the list by its file name and type.
		CharacterMgr.Preset pre = mgr.PresetSave(maid, CharacterMgr.PresetType.Wear);
		List<CharacterMgr.Preset> list = mgr.PresetListLoad();
		CharacterMgr.Preset listed = Assert.Single(list, p => p.strFileName == pre.strFileName);
		Assert.Equal(CharacterMgr.PresetType.Wear, listed.ePreType);

		Maid other = TestScene.ActiveMaid(mgr, 1);
		// The preset is applied to a second maid. The glasses come across, while sintyou stays at
		// 50 although the source maid had 70.
		mgr.PresetSet(other, listed);
		Assert.Equal("megane001", ItemIn(other, TBody.SlotID.megane));
		// A wear preset (props 53..82) leaves the body alone, and the underwear is always the fixed pair.
		Assert.Equal(50, other.GetProp(MPN.sintyou).value);
		Assert.Equal("bra030", ItemIn(other, TBody.SlotID.bra));

		// After deleting, a fresh list load no longer has that file name.
		mgr.PresetDelete(listed);
		Assert.DoesNotContain(mgr.PresetListLoad(), p => p.strFileName == pre.strFileName);
	}

	[Fact]
	public void FirstRunListsTheDefaultMaidsAndPresetsFromResources()
	{
		TestScene.Fresh();
		CharacterMgr mgr = TestScene.StartCharacterMgr();
		List<CharacterMgr.MaidFileData> maids = mgr.MaidFileListLoad();
		// A fresh save lists 3 default characters and 3 presets, each character with a first name.
		// The first character loads with a body and front hair.
		Assert.Equal(3, maids.Count);
		Assert.All(maids, m => Assert.False(string.IsNullOrEmpty(m.status.m_firstName)));
		Assert.Equal(3, mgr.PresetListLoad().Count);

		Maid maid = TestScene.ActiveMaid(mgr, 0);
		mgr.MaidFileLoad(maids[0], maid);
		Assert.True(maid.body0.isLoadedBody);
		Assert.NotNull(ItemIn(maid, TBody.SlotID.hairF));
	}

	[Fact]
	public void OnePieceHidesTopAndSkirtAndATopBringsTheSkirtBack()
	{
		TestScene.Fresh();
		CharacterMgr mgr = TestScene.StartCharacterMgr();
		Maid maid = TestScene.ActiveMaid(mgr, 0);

		maid.SetProp(MPN.onepiece, "_i_onepiece001.menu", 0);
		maid.AllProcProp();
		// While the one-piece is worn, the top and skirt slots keep their objects but are hidden.
		Assert.False(maid.body0.goSlot[(int)TBody.SlotID.wear].obj.activeSelf);
		Assert.False(maid.body0.goSlot[(int)TBody.SlotID.skirt].obj.activeSelf);
		Assert.True(maid.body0.goSlot[(int)TBody.SlotID.onepiece].obj.activeSelf);

		// The skirt is set before the one-piece is removed, and one AllProcProp applies both
		// changes.
		maid.SetProp(MPN.skirt, "_i_skirt002.menu", 0);
		maid.DelProp(MPN.onepiece);
		maid.AllProcProp();
		Assert.Null(ItemIn(maid, TBody.SlotID.onepiece));
		Assert.Equal("skirt002", ItemIn(maid, TBody.SlotID.skirt));
		// Taking the one-piece off shows the top again.
		Assert.Equal("_i_wear001.menu", maid.GetProp(MPN.wear).strFileName);
		Assert.True(maid.body0.goSlot[(int)TBody.SlotID.wear].obj.activeSelf);
	}

	[Fact]
	public void AMenuThatCannotBeOpenedFallsBackToTheRemoveItem()
	{
		TestScene.Fresh();
		CharacterMgr mgr = TestScene.StartCharacterMgr();
		Maid maid = TestScene.ActiveMaid(mgr, 0);
		maid.SetProp(MPN.acchead, "_i_acchead001.menu", 0);
		maid.AllProcProp();
		Assert.Equal("acchead001", ItemIn(maid, TBody.SlotID.accHead));

		maid.SetProp(MPN.acchead, "no_such_item.menu", 0);
		maid.AllProcProp();

		// A menu that cannot be opened is replaced by this prop's entry in CM3.dicDelItem. The
		// previous item's object is removed rather than kept.
		Assert.Equal(CM3.dicDelItem[MPN.acchead], maid.GetProp(MPN.acchead).strFileName);
		Assert.Null(ItemIn(maid, TBody.SlotID.accHead));
	}

	[Fact]
	public void AMovedAttachPointIsKeptForItsItemOnly()
	{
		TestScene.Fresh();
		CharacterMgr mgr = TestScene.StartCharacterMgr();
		Maid maid = TestScene.ActiveMaid(mgr, 0);
		maid.SetProp(MPN.acchead, "_i_acchead001.menu", 0);
		maid.AllProcProp();
		Vector3 pos, scale;
		Quaternion rot;
		maid.body0.GetAttachPointWorld(TBody.SlotID.head, "頭", out pos, out rot, out scale);

		// The head point is moved 0.05 up and scaled by 2. The offset is stored for the item now
		// on acchead, and that item follows the moved point.
		maid.body0.SetAttachPointWorld(TBody.SlotID.head, "頭", pos + new Vector3(0f, 0.05f, 0f), rot, scale * 2f);
		Assert.NotNull(maid.GetAttachPointPos(MPN.acchead, TBody.SlotID.head, 0, "頭"));
		Assert.True((maid.body0.goSlot[(int)TBody.SlotID.accHead].obj_tr.position - pos - new Vector3(0f, 0.05f, 0f)).magnitude < 0.0001f);

		// Another hat does not take over the offset saved for the first.
		maid.SetProp(MPN.acchead, "_i_acchead002.menu", 0);
		// No AllProcProp is run here: straight after SetProp, the stored offset no longer applies.
		Assert.Null(maid.GetAttachPointPos(MPN.acchead, TBody.SlotID.head, 0, "頭"));
	}

	[Fact]
	public void LowCapacityPropsComeBackWithDefaultsForWhatWasNotWritten()
	{
		TestScene.Fresh();
		CharacterMgr mgr = TestScene.StartCharacterMgr();
		Maid maid = TestScene.ActiveMaid(mgr, 0);
		maid.SetProp(MPN.west, 12);
		maid.SetProp(MPN.hairr, "_i_hairr002.menu", 0);
		// Only sub-prop 1 is set, so sub-prop 0 comes back null.
		maid.SetSubProp(MPN.acctatoo, 1, "_i_acctatoo002.menu");

		MemoryStream ms = new MemoryStream();
		maid.SerializePropLowCapacity(new BinaryWriter(ms));
		List<MaidProp> props = Maid.DeserializePropLowCapacity(new BinaryReader(new MemoryStream(ms.ToArray())));

		Assert.Equal(12, props.Single(p => p.idx == (int)MPN.west).value);
		MaidProp hairr = props.Single(p => p.idx == (int)MPN.hairr);
		Assert.Equal("_i_hairr002.menu", hairr.strFileName);
		// nFileNameRID must equal the file name's string hash.
		Assert.Equal("_i_hairr002.menu".GetHashCode(), hairr.nFileNameRID);
		MaidProp tatoo = props.Single(p => p.idx == (int)MPN.acctatoo);
		Assert.Null(tatoo.listSubProp[0]);
		Assert.Equal("_i_acctatoo002.menu", tatoo.listSubProp[1].strFileName);
	}

	[Fact]
	public void AnExpressionFadesInOverFramesAndTheEyeSliderStays()
	{
		TestScene.Fresh();
		CharacterMgr mgr = TestScene.StartCharacterMgr();
		Maid maid = TestScene.ActiveMaid(mgr, 0);
		// An EyeClose value of 40 must survive the expression as an eyeclose blend of at least
		// 0.4.
		maid.SetProp(MPN.EyeClose, 40);
		maid.AllProcProp();
		CharacterMorph face = maid.body0.Face.morph;

		maid.FaceAnime("にっこり", 0.5f);
		EngineHost.Step();
		float fStart = face.BlendValuesFinal[face.hash["eyesmile"]];
		// After a single step eyesmile is still below 1, so the expression fades in rather than
		// jumping.
		Assert.True(fStart < 1f);
		// 60 more steps finish the fade: boFaceAnime goes false and eyesmile reaches 1 to 3
		// decimal places.
		EngineHost.Step(60);

		Assert.False(maid.boFaceAnime);
		Assert.Equal(1f, face.BlendValuesFinal[face.hash["eyesmile"]], 3);
		Assert.True(face.BlendValuesFinal[face.hash["eyeclose"]] >= 0.4f);
	}

	[Fact]
	public void AHandWithABoneTargetReachesIt()
	{
		TestScene.Fresh();
		CharacterMgr mgr = TestScene.StartCharacterMgr();
		Maid maid = TestScene.ActiveMaid(mgr, 0);
		Transform hand = maid.body0.GetBone("Bip01 R Hand");
		Transform head = maid.body0.GetBone("Bip01 Head");
		// The hand starts more than 0.3 from the head, so ending within 0.01 shows the IK moved
		// it.
		Assert.True((hand.position - head.position).magnitude > 0.3f);

		// 右手 names the hand IK data. The target is the head bone with zero offset, and 3 steps
		// must bring the hand onto it.
		maid.IKTargetToBone("右手", maid, "Bip01 Head", Vector3.zero);
		EngineHost.Step(3);

		Assert.True((hand.position - head.position).magnitude < 0.01f);
		// Clearing the target stops the IK.
		maid.IKTargetToBone("右手", null, "無し", Vector3.zero);
		EngineHost.Step();
		Assert.False(maid.body0.StrIKDataPair["右手"].IsIkExec);
	}

	[Fact]
	public void AHandAimedAtAnEmptySlotOfAnotherMaidWaitsForAnItem()
	{
		TestScene.Fresh();
		CharacterMgr mgr = TestScene.StartCharacterMgr();
		Maid maid = TestScene.ActiveMaid(mgr, 0);
		Maid other = TestScene.ActiveMaid(mgr, 1);
		maid.SetProp(MPN.acchead, "_i_acchead001.menu", 0);
		maid.AllProcProp();
		Assert.Null(ItemIn(other, TBody.SlotID.accHead));

		// other has no accHead item, so the target has nothing to reach yet. Running IKExec must
		// still not throw, and Record.Exception returns null when nothing is thrown.
		maid.IKTargetToAttachPoint("右手", other, "accHead", "頭", Vector3.zero);
		IKMgrData hand = maid.body0.StrIKDataPair["右手"];
		Assert.Null(Record.Exception(() => hand.IKExec(maid.body0.goSlot)));
	}

	[Fact]
	public void BodyOffsetsComeOutTheSameWhenSetAgainWithTheSameTables()
	{
		TestScene.Fresh();
		CharacterMgr mgr = TestScene.StartCharacterMgr();
		Maid maid = TestScene.ActiveMaid(mgr, 0);
		Maid man = TestScene.ActiveMaid(mgr, 1);
		maid.SetProp(MPN.DouPer, 80);
		CharacterMgr.CharaPer per = new CharacterMgr.CharaPer();
		per.vecOffsDouParGreater = new Vector3(0f, 0.1f, 0f);
		per.vecHaremDouPerGreater = new Vector3(0f, 0.2f, 0f);
		CharacterMgr.PenisPer penis = new CharacterMgr.PenisPer();
		penis.vecPenisCommonBase = new Vector3(0f, 0f, 0.1f);

		// As on each position update: the same tables, the same result.
		for (int i = 0; i < 2; i++)
		{
			// The returned offset has y 0.06, while the maid's position gets y 0.03. The man's
			// offset takes vecPenisCommonBase's 0.1 on z.
			Assert.Equal(0.06f, mgr.SetMaidOffsetPos(maid, 100, per).y, 4);
			Assert.Equal(0.03f, maid.GetPos().y, 4);
			mgr.SetManOffsetPos(man, maid, 100, false, per, penis);
			Assert.Equal(0.1f, man.body0.vecChinkoOffset.z, 4);
			Assert.Equal(0.03f, man.GetPos().y, 4);
		}
	}

	[Fact]
	public void AnOldThumbCardReplacesGuidPngOnLoadAndAnUnsavedShotIsDropped()
	{
		// Fresh returns the save folder, and the Thumb folder under it holds the cards.
		string save = TestScene.Fresh();
		CharacterMgr mgr = TestScene.StartCharacterMgr();
		Maid maid = TestScene.ActiveMaid(mgr, 0);
		string thumb = Path.Combine(save, "Thumb");
		Directory.CreateDirectory(thumb);
		// An old card named with a time stamp sits beside a current guid.png with different
		// contents.
		File.WriteAllText(Path.Combine(thumb, "guid20200101000000000.png"), "old card");
		File.WriteAllText(Path.Combine(thumb, "guid.png"), "other card");
		// The private time stamp is set to match the old card's name, so DeserializeMisc finds
		// that card.
		TestScene.Set(maid, "m_strThumCardTime", "20200101000000000");
		MemoryStream ms = new MemoryStream();
		maid.SerializeMisc(new BinaryWriter(ms));

		Assert.True(maid.DeserializeMisc(new BinaryReader(new MemoryStream(ms.ToArray()))));
		// After loading, guid.png holds the old card's text and the time-stamped file is gone, so
		// the old card has taken guid.png's place.
		Assert.Equal("old card", File.ReadAllText(Path.Combine(thumb, "guid.png")));
		Assert.False(File.Exists(Path.Combine(thumb, "guid20200101000000000.png")));

		// Loading a save clears a shot that was never saved.
		File.WriteAllText(Path.Combine(thumb, "_tmp_thum_guid.png"), "shot");
		Maid.DeletedTmpThumCards();
		Assert.False(File.Exists(Path.Combine(thumb, "_tmp_thum_guid.png")));
	}
}
