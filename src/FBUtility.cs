/*
 * Turns a Graph-style response holding a "data" array of users into a comma-separated list of
 * their "id" strings.
 */
using MiniJson;
using UnityEngine;

public class FBUtility {
  public FBUtility ()
  {
  }

  public static string ParseMultiPlayers(JsonValue json)
  {
    JsonValue data = json.Get("data");
    string result = string.Empty;
    for (int i = 0; i < data.GetLength(); i ++) {
      JsonValue user = data.Get(i);
      string uid = user.Get("id").GetString();
      // Commas go before every element except the first, e.g. ids "11" and "22" give "11,22"; an
      // empty array gives an empty string.
      result += (i == 0 ? string.Empty : ",");
      result += uid;
    }
    BJDebug.Log("result is " + result);
    return result;
  }
}
