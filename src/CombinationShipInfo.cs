/// <summary>
/// Holds one ship-and-cloth combination read from server JSON. Init copies the numeric fields and
/// the name, then resolves the ship and cloth display names through GlobalConfig once, so the
/// stored names reflect the config at that moment. The activated flag is not read from the JSON: it
/// starts false and changes only through SetIsActivated.
/// </summary>
public class CombinationShipInfo
{
    private int id_;
    private int shipId_;
    private int clothShipId_;
    private int property_;
    private string combinationName_;
    private int percentNum_;

    private string shipName_;
    private string clothShipName_;
    private bool isActivated_;

    public void Init(MiniJson.JsonValue jsonData)
    {
        // Each field is read by its JSON key. property_ comes from "curPro" and percentNum_ from
        // "curProValue".
        id_         = jsonData.Get( "id" ).GetInt();
        shipId_     = jsonData.Get( "warShipId" ).GetInt();
        clothShipId_ = jsonData.Get( "clothShipId" ).GetInt();
        property_   = jsonData.Get( "curPro" ).GetInt();
        combinationName_ = jsonData.Get( "combinationName" ).GetString();
        percentNum_ = jsonData.Get( "curProValue" ).GetInt();

        SetShipName();
        SetClothShipName();
    }

    public int GetID()
    {
        return id_;
    }

    public int GetShipID()
    {
        return shipId_;
    }

    public int GetClothShipID()
    {
        return clothShipId_;
    }

    public int GetProperty()
    {
        return property_;
    }

    public string GetCombinationName()
    {
        return combinationName_;
    }

    public int GetPercentNum()
    {
        return percentNum_;
    }

    public string GetShipName()
    {
        return shipName_;
    }

    public string GetClothShipName()
    {
        return clothShipName_;
    }

    public bool GetIsActivated()
    {
        return isActivated_;
    }

    private void SetShipName()
    {
        shipName_ = GlobalConfig.GetSuitName(shipId_);
    }

    private void SetClothShipName()
    {
        clothShipName_ = GlobalConfig.GetShipClothName(clothShipId_);
    }

    public void SetIsActivated(bool statue)
    {
        isActivated_ = statue;
    }
}
