/*
 * Tests three game managers directly, each run with its own temporary save folder that Dispose
 * deletes. Json turns every single quote into a double quote so the JSON literals stay readable,
 * which means the texts cannot hold a real apostrophe. The society test feeds pull replies
 * straight to a SocietyManager and counts its events. The cabin test saves three config tables and
 * checks the lookups InitConfig builds from them. The ship test loads ship data twice and checks
 * that the second load replaces the first.
 */
using System.Linq;
using System;
using System.IO;
using MiniJson;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class GameATests : IDisposable
{
	private readonly string saveDir_ = Path.Combine(Path.GetTempPath(), "gameatests-" + Guid.NewGuid().ToString("N"));

	public GameATests()
	{
		Engine.SaveDirectory = saveDir_;
	}

	public void Dispose()
	{
		Engine.SaveDirectory = null;
		if (Directory.Exists(saveDir_)) Directory.Delete(saveDir_, true);
	}

	private static JsonValue Json(string text)
	{
		return JsonUtility.ToObject(text.Replace('\'', '"'));
	}

	[Fact]
	public void SocietyReplySetsMembershipAndEmptyReplyClearsIt()
	{
		SocietyManager manager = new GameObject("SocietyManager").AddComponent<SocietyManager>();
		int opened = 0, createPage = 0;
		manager.AddEventListener(SocietyManager.SOCIETY_OPEN_OR_INFO_EVENT, () => opened++, "t");
		manager.AddEventListener("SOCIETY_OPEN_CREATE_PANEL_EVENT", () => createPage++, "t");

		// Member a has type 0 and is expected as the owner. societyFame 40 is the player's own
		// fame and fame 500 the society's, as the asserts below show.
		manager.OnPullMySocietyInfo(Json("{'society':{'id':'s1','name':'Crew','societyDuty':1,'societyFame':40,'fame':500,"
			+ "'members':[{'gpId':'a','type':0,'rank':1},{'gpId':'b','type':2,'rank':2}]}}"));
		Assert.True(manager.IsJoinSociety());
		Assert.Equal("s1", manager.GetMySocietyId());
		Assert.Equal(1, manager.GetMySocietyDuty());
		Assert.Equal("a", manager.GetSocietyInfo().GetSocietyOwner().GetSocietyUserID());
		Assert.Equal(1, opened);

		// AddSocietyFame is expected to add to both: 40 + 10 = 50 for the player and 500 + 10 =
		// 510 for the society.
		manager.AddSocietyFame(10);
		Assert.Equal(50, manager.GetMySocietyFame());
		Assert.Equal(510, manager.GetSocietyInfo().GetSocietyFame());

		// An empty reply means no society: membership clears, and the create-panel event fires
		// instead of a second open event.
		manager.OnPullMySocietyInfo(Json("{}"));
		Assert.False(manager.IsJoinSociety());
		Assert.Equal(1, createPage);
	}

	[Fact]
	public void CabinLookupsSplitNamedAndMilitaryCabins()
	{
		// 2002 is the only named cabin, found by index 201; index 202 has no row, so the lookup
		// should give 0.
		HTUtility.SaveJsonConfig("GameConfigCarbinName", Json("{'root':[{'id':2002,'index':201,'level':5,'functionLocalName':'cabin_arena'}]}"));
		HTUtility.SaveJsonConfig("GameConfigCarbin", Json("{'root':["
			+ "{'id':2002,'level':1,'costCoin':100},{'id':3002,'level':1,'type':2,'costCoin':30},"
			+ "{'id':3001,'level':1,'type':1,'costCoin':20},{'id':3001,'level':2,'type':1,'costCoin':40}]}"));
		HTUtility.SaveJsonConfig("GameConfigCarbinBuilding", Json("{'root':[{'type':2,'costCoin':7}]}"));
		CabinConfigManager manager = CabinConfigManager.GetInstance();
		manager.InitConfig();

		Assert.Equal(2002, manager.GetCabinNameIDByIndex(201));
		Assert.Equal(0, manager.GetCabinNameIDByIndex(202));
		Assert.Equal(5, manager.GetCabinNamesConfig(2002).level_);
		Assert.True(manager.IsBusinessCabin(2002));
		Assert.False(manager.IsBusinessCabin(3001));
		Assert.Equal(40, manager.GetLevelValueConfig(3001, 2).costCoin_);
		Assert.Null(manager.GetLevelValueConfig(3001, 3));
		// Military values are expected once per id, sorted by id: 3001 has two level rows and is
		// listed after 3002, and 2002 is not among them.
		Assert.Equal(new[] { 3001, 3002 }, manager.GetMilitaryValues().ConvertAll(c => c.id_).ToArray());
		// Type 1 at level 2 matches the second 3001 row.
		Assert.Equal(3001, manager.GetLevelValueConfigByType(1, 2).id_);
		// CabinType.military is expected to map to building type 2, whose only row costs 7.
		Assert.Equal(7, manager.GetBuildingValuesByCabinType(CabinType.military).costCoin_);
	}

	[Fact]
	public void ShipReloadClearsTheEarlierLoadBeforeLinking()
	{
		// A row for each level the player may already have from an earlier game in this process.
		HTUtility.SaveJsonConfig("GameConfigPlayer", Json("{'root':[" + string.Join(",", Enumerable.Range(1, 99).Select(l => "{'level':" + l + "}")) + "]}"));
		SessionManager.GetInstance().SetCurLanguage("en");
		new GameObject("_Main").AddComponent<LanguageManager>();
		new GameObject("_Main").AddComponent<SailorTokenManager>();
		// Clear then Init resets the player singleton that earlier tests in this process may have
		// filled.
		PlayerManager.GetInstance().Clear();
		PlayerManager.GetInstance().Init();
		SignInInitManager manager = new GameObject("_Main").AddComponent<SignInInitManager>();

		// The first load has cabins 101 and 201 and the second only 201, so cabin 101 must be gone
		// after the second load.
		manager.LoadShipData(Json("[{'index':101},{'index':201}]"), Json("[]"));
		manager.LoadShipData(Json("[{'index':201}]"), Json("[]"));

		ShipInfo ship = PlayerInfo.GetInstance().GetCurShip();
		Assert.Null(ship.GetCabin(101));
		Assert.NotNull(ship.GetCabin(201));
	}
}
