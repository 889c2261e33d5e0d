/*
 * Holds one game area server parsed from a JSON entry: id, name, host, port, version and a status
 * code. The status code decides the icon name, the localized status text and the state flags.
 */
using MiniJson;
using System;

public class AreaServerInfo
{
	/// <summary>
	/// Init casts the raw integer straight to this enum, so the numbers must match the server's
	/// codes; an unknown code such as 7 becomes the text "7" in the formatted keys.
	/// </summary>
	enum Status {Deleted=0,Recommend=1,Crowd=2,Full=3,Maintain=4};
  private const string ICON_FORMAT = "status_{0}";
  private const string STATUS_FORMAT = "server_status_{0}";
  private int id_;
  private string name_;
	private Status status_;
  private string host_;
	private int port_;
  public AreaServerInfo(){}
	private int version_;

  public void Init(JsonValue jsonData)
  {
    id_ = jsonData.Get("areaId").GetInt();
    name_ = jsonData.Get("areaName").GetString();
    status_ = (Status)jsonData.Get("status").GetInt();
    host_ = jsonData.Get("host").GetString();
    port_ = jsonData.Get("port").GetInt();
    version_ = jsonData.Get("version").GetInt();
  }

  public int GetVersion()
  {
    return version_;
  }

  public int GetID()
  {
    return id_;
  }
  
  public string GetName()
  {
    return name_;
  }

  public string GetHost()
  {
    return host_;
  }
  
  public int GetPort()
  {
    return port_;
  }
  
  /// <summary>
  /// Produces names like "status_crowd"; a deleted server borrows the maintain icon and yields
  /// "status_maintain".
  /// </summary>
  public string GetStatusIcon()
  {
    if (IsDeleted()) {
      return string.Format(ICON_FORMAT, Status.Maintain.ToString().ToLower());
    } else {
      return string.Format(ICON_FORMAT, status_.ToString().ToLower());
    }
  }

  /// <summary>
  /// Unlike the icon, a deleted server is not remapped here and looks up the key
  /// "server_status_deleted".
  /// </summary>
  public string GetStatusText() {
    return LanguageManager.GetInstance().GetText(string.Format(STATUS_FORMAT, status_.ToString().ToLower()));
  }

  public bool IsDeleted()
  {
    return Status.Deleted == status_;
  }

	public bool IsRecommend()
	{
		return Status.Recommend == status_;
	}

	public bool IsCrowd()
  {
    return Status.Crowd == status_;
  }

  public bool IsFull()
  {
    return Status.Full == status_;
  }

  /// <summary>
  /// A server with no host also counts as under maintenance, whatever its status code says.
  /// </summary>
  public bool IsMaintain()
  {
    return status_ == Status.Maintain || string.IsNullOrEmpty(host_);
  }
}
