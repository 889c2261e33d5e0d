/*
 * Reads one slot exchange entry from JSON: its score, and a knapsack item built from knapsackType,
 * dropNum and an optional data string that defaults to empty.
 */
using MiniJson;

public class SlotExchangeConfig {
    public int score;
    public KnapsackItem item;

    public void Init( JsonValue json ) {
        int num = json.Get( "dropNum" ).GetInt();
        KnapsackType knapsackType = ( KnapsackType ) json.Get( "knapsackType" ).GetInt();
        string data = string.Empty;
        if ( !json.Get( "data" ).IsNull() ) {
            data = json.Get( "data" ).GetString();
        }
        score = json.Get( "score" ).GetInt();
        item = KnapsackItem.Create( knapsackType, num, data );
    }
}
