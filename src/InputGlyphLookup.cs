/*
 * A fixed static table maps each string identifier to a small map from an int to a glyph name.
 * Every inner map holds exactly one entry, and the glyph name is either "A_button" or "X_button".
 */
using System.Collections.Generic;
using UnityEngine;

public static class InputGlyphLookup
{
    /// <summary>
    /// Public and mutable. Indexing with an absent key throws KeyNotFoundException, so TryGetValue
    /// is needed when a key may be missing.
    /// </summary>
    public static Dictionary<string, Dictionary<int, string>> controllers = new Dictionary<string, Dictionary<int, string>>()
    {
        {"19002688-7406-4f4a-8340-8d25335406c8", new Dictionary<int, string>(){{6, "A_button"}} },
            {"d74a350e-fe8b-4e9e-bbcd-efff16d34115", new Dictionary<int, string>(){{6, "A_button"}} },
            {"2694f4b9-9d84-4f55-9ee8-78fbba744b7d", new Dictionary<int, string>(){{6, "A_button"}} },
            {"c3ad3cad-c7cf-4ca8-8c2e-e3df8d9960bb", new Dictionary<int, string>(){{4, "X_button"}} },
            {"71dfe6c8-9e81-428f-a58e-c7e664b7fbed", new Dictionary<int, string>(){{4, "X_button"}} },
            {"cd9718bf-a87a-44bc-8716-60a0def28a9f", new Dictionary<int, string>(){{4, "X_button"}} },
            {"5286706d-19b4-4a45-b635-207ce78d8394", new Dictionary<int, string>(){{6, "X_button"}} },
            {"470d8395-1fd3-4452-a86a-61cd3c2a6c87", new Dictionary<int, string>(){{5, "A_button"}} },
            {"7bf3154b-9db8-4d52-950f-cd0eed8a5819", new Dictionary<int, string>(){{5, "A_button"}} },
            {"00000000-0000-0000-0000-000000000000", new Dictionary<int, string>(){{32, "A_button"}} }
    };
}
