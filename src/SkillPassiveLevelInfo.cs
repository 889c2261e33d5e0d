/*
 * Plain record of a passive skill's id, level and raw data string, filled from JSON by Init or
 * through the setters; SkillPassiveInfo later parses the data string as JSON.
 */
using UnityEngine;
using MiniJson;

public class SkillPassiveLevelInfo {
  private int id_ = 0;
  private int level_ = 0;
  private string data_;

  public void Init(JsonValue jsonData) {
    id_ = jsonData.Get("id").GetInt();
    level_ = jsonData.Get("level").GetInt();
    data_ = jsonData.Get("data").GetString();
  }

  public int GetID() {
    return id_;
  }

  public void SetID(int val) {
    id_ = val;
  }

  public int GetLevel() {
    return level_;
  }

  public void SetLevel(int val) {
    level_ = val;
  }

  public string GetData() {
    return data_;
  }

  public void SetData(string val) {
    data_ = val;
  }
}
