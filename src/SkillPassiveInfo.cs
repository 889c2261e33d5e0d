/*
 * Holds one passive skill's id, name, unlock level, level and integer properties, built from a
 * table row plus a per-level record whose data string is parsed as JSON. Description templates
 * hold placeholders such as {key} or {key%}. ReplacePropValueDesc is the regex evaluator that
 * swaps each placeholder for the matching property value, dividing percent keys by ten. Init or
 * Load must run before the evaluator is used, because they fill propMap_.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using MiniJson;

public class SkillPassiveInfo {
  //replace the {100} -> 10 , delete the percent symbol '%'
  public const string PERCENT_SIMBOY = "%";
  /// <summary>
  /// Matches word characters in braces with optional trailing percent signs, e.g. {atk} or {crit%}.
  /// </summary>
  public const string DESC_VARIABLE_REGEX = @"\{\w+\%*\}"; 
  public const string STRENGTHENRATE = "strengthen";
  //equipmentStrengthen is not in the Mysql
  public const int equipmentStrengthenId = 304;

  private string name_;
  private JsonValue desc_;
  private Dictionary<string, int> propMap_ = new Dictionary<string, int>();
  private int curAddNum_ = 0;
  private int id_ = 37;
  private int debLockLevel_ = 40;
  private int level_ = 1;

  public void Init(SkillPassiveTable skillPassiveTable,SkillPassiveLevelInfo skillPassiveLevel) {
    id_ = skillPassiveTable.GetID();
    name_ = skillPassiveTable.GetTitleName();
    desc_ = MiniJson.JsonUtility.ToObjectFromJS(skillPassiveTable.GetDesc());
    debLockLevel_ = skillPassiveTable.GetDebLockLevel();
    level_ = skillPassiveLevel.GetLevel();
    JsonValue props = MiniJson.JsonUtility.ToObjectFromJS(skillPassiveLevel.GetData());
    Load(props);
    LoadJson(desc_);
  }

  /// <summary>
  /// Values are stored as ints, and a repeated key overwrites the earlier value. A conversion error
  /// is logged and ends the loop, while keys already added stay.
  /// </summary>
  public void Load(JsonValue jsonValue) {
    try {
      foreach (string key in jsonValue.GetKeys()) {
        JsonValue val = jsonValue.Get(key);
        
        if (propMap_.ContainsKey(key)) {
          propMap_[key] = val.GetInt();
        } else {
          propMap_.Add(key, val.GetInt());
        }
          
      }
    } catch (Exception e) {
      BJDebug.LogError("fail to convert the battle properties");
    }
  }

  private void LoadJson(JsonValue json) {
    MatchEvaluator val = new MatchEvaluator(ReplacePropValueDesc);
    foreach (string key in json.GetKeys()) {
      Regex regular = new Regex(DESC_VARIABLE_REGEX);
      string message = regular.Replace(LanguageManager.GetInstance().GetText(json.Get(key).GetString()), val);
    }
  }

  public int GetID() {  return id_; }

  public string GetName() { return name_; }

  public JsonValue GetDesc() { return desc_; }

  public int GetDebLockLevel() { return debLockLevel_; }

  public int GetLevel() { return level_; }

  public int GetCurAddNum() { return  curAddNum_; }

  public string ReplacePropValueDesc(Match m) {
    string val = m.Value;
    string key = GetKey(val);
    string result = string.Empty;

    // A percent key loses its last character and its value is divided by ten, so crit% = 155 gives
    // "15.5"; a plain key gives its absolute value as text, e.g. -20 gives "20".
    if (key.LastIndexOf(PERCENT_SIMBOY) != -1) {
      result += GetPropValueByKey(key.Substring(0, key.Length - 1)) / 10.0f;
    } else {
      result += GetPropValueByKey(key);
    }

    //set addNum 
    if (id_ == equipmentStrengthenId && key == STRENGTHENRATE) {
      curAddNum_ = int.Parse(result);
    }
  
    return result;
  }

  public string GetKey(string val) {
    if (string.IsNullOrEmpty(val)) {
      return val;
    }

    // Drops the first and last characters, the braces, e.g. "{atk%}" gives "atk%".
    return val.Substring(1, val.Length - 2);
  }

  public float GetPropValueByKey(string key) {
    float val = 0;
    if (propMap_.ContainsKey(key)) {
      // A missing key gives 0; a negative value is returned as its magnitude.
      val = Mathf.Abs(propMap_[key]);
    }
    return val;
  }
 }
