/*
 * Keeps eight lookup tables, one per character set and, for some sets, per player. Each table maps
 * character indices 0 to 9 to a pair of vectors, laid out as the field comment describes. Awake
 * creates the empty tables, and SetCharacterLocationOnFillerTexture must run after it to fill
 * them. Until then the tables are empty, and before Awake they are null.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterDictionary : MonoBehaviour {

    //char number, char texUV XY, char texUV WH, char UV XY, char UV WH
    public Dictionary<int, KeyValuePair<Vector2, Vector2>> D_Default;
    /// <summary>
    /// Like D_Default, every table is keyed by character index and holds the XY vector as Key and
    /// the WH vector as Value.
    /// </summary>
    public Dictionary<int, KeyValuePair<Vector2, Vector2>> D_PixelP1;
    public Dictionary<int, KeyValuePair<Vector2, Vector2>> D_PixelP2;
    public Dictionary<int, KeyValuePair<Vector2, Vector2>> D_MaskedBoy;
    public Dictionary<int, KeyValuePair<Vector2, Vector2>> D_AlienP1;
    public Dictionary<int, KeyValuePair<Vector2, Vector2>> D_AlienP2;
    public Dictionary<int, KeyValuePair<Vector2, Vector2>> D_BeerP1;
    public Dictionary<int, KeyValuePair<Vector2, Vector2>> D_BeerP2;

    void Awake() {
        // The tables are created here, so a caller that runs before Awake finds null fields.
        D_Default = new Dictionary<int, KeyValuePair<Vector2, Vector2>>();
        D_PixelP1 = new Dictionary<int, KeyValuePair<Vector2, Vector2>>();
        D_PixelP2 = new Dictionary<int, KeyValuePair<Vector2, Vector2>>();
        D_MaskedBoy = new Dictionary<int, KeyValuePair<Vector2, Vector2>>();
        D_AlienP1 = new Dictionary<int, KeyValuePair<Vector2, Vector2>>();
        D_AlienP2 = new Dictionary<int, KeyValuePair<Vector2, Vector2>>();
        D_BeerP1 = new Dictionary<int, KeyValuePair<Vector2, Vector2>>();
        D_BeerP2 = new Dictionary<int, KeyValuePair<Vector2, Vector2>>();
    }

    /// <summary>
    /// Fills all eight tables with ten entries each. Indexer assignment adds or replaces keys, so
    /// calling this again only rewrites the same values.
    /// </summary>
    public void SetCharacterLocationOnFillerTexture()
    {
        //Default
        D_Default[0] = new KeyValuePair<Vector2, Vector2>(new Vector2(768, 1920), new Vector2(128, 128));
        // The Default, PixelP1 and PixelP2 tables use a 128 by 128 size for every entry. Index 9
        // holds the same position in all three.
        D_Default[1] = new KeyValuePair<Vector2, Vector2>(new Vector2(896, 1280), new Vector2(128, 128));
        D_Default[2] = new KeyValuePair<Vector2, Vector2>(new Vector2(640, 768), new Vector2(128, 128));
        D_Default[3] = new KeyValuePair<Vector2, Vector2>(new Vector2(768, 1408), new Vector2(128, 128));
        D_Default[4] = new KeyValuePair<Vector2, Vector2>(new Vector2(1152, 1280), new Vector2(128, 128));
        D_Default[5] = new KeyValuePair<Vector2, Vector2>(new Vector2(512, 512), new Vector2(128, 128));
        D_Default[6] = new KeyValuePair<Vector2, Vector2>(new Vector2(384, 1408), new Vector2(128, 128));
        D_Default[7] = new KeyValuePair<Vector2, Vector2>(new Vector2(1280, 512), new Vector2(128, 128));
        D_Default[8] = new KeyValuePair<Vector2, Vector2>(new Vector2(1280, 1280), new Vector2(128, 128));
        D_Default[9] = new KeyValuePair<Vector2, Vector2>(new Vector2(640, 0), new Vector2(128, 128));

        //PixelP1
        D_PixelP1[0] = new KeyValuePair<Vector2, Vector2>(new Vector2(768, 1920), new Vector2(128, 128));
        // PixelP1 shares its entry 0 with Default's entry 0 and its entry 3 with Default's entry
        // 1.
        D_PixelP1[1] = new KeyValuePair<Vector2, Vector2>(new Vector2(768, 2048), new Vector2(128, 128));
        D_PixelP1[2] = new KeyValuePair<Vector2, Vector2>(new Vector2(640, 2432), new Vector2(128, 128));
        D_PixelP1[3] = new KeyValuePair<Vector2, Vector2>(new Vector2(896, 1280), new Vector2(128, 128));
        D_PixelP1[4] = new KeyValuePair<Vector2, Vector2>(new Vector2(1152, 1408), new Vector2(128, 128));
        D_PixelP1[5] = new KeyValuePair<Vector2, Vector2>(new Vector2(1152, 2048), new Vector2(128, 128));
        D_PixelP1[6] = new KeyValuePair<Vector2, Vector2>(new Vector2(1024, 1664), new Vector2(128, 128));
        D_PixelP1[7] = new KeyValuePair<Vector2, Vector2>(new Vector2(1024, 2176), new Vector2(128, 128));
        D_PixelP1[8] = new KeyValuePair<Vector2, Vector2>(new Vector2(1536, 384), new Vector2(128, 128));
        D_PixelP1[9] = new KeyValuePair<Vector2, Vector2>(new Vector2(640, 0), new Vector2(128, 128));

        //PixelP2
        D_PixelP2[0] = new KeyValuePair<Vector2, Vector2>(new Vector2(1536, 640), new Vector2(128, 128));
        // PixelP2 entries are all 128 by 128, like the other pixel table.
        D_PixelP2[1] = new KeyValuePair<Vector2, Vector2>(new Vector2(768, 1536), new Vector2(128, 128));
        D_PixelP2[2] = new KeyValuePair<Vector2, Vector2>(new Vector2(1536, 0), new Vector2(128, 128));
        D_PixelP2[3] = new KeyValuePair<Vector2, Vector2>(new Vector2(640, 2560), new Vector2(128, 128));
        D_PixelP2[4] = new KeyValuePair<Vector2, Vector2>(new Vector2(1536, 896), new Vector2(128, 128));
        D_PixelP2[5] = new KeyValuePair<Vector2, Vector2>(new Vector2(896, 1408), new Vector2(128, 128));
        D_PixelP2[6] = new KeyValuePair<Vector2, Vector2>(new Vector2(1152, 1536), new Vector2(128, 128));
        D_PixelP2[7] = new KeyValuePair<Vector2, Vector2>(new Vector2(1408, 256), new Vector2(128, 128));
        D_PixelP2[8] = new KeyValuePair<Vector2, Vector2>(new Vector2(1024, 1792), new Vector2(128, 128));
        D_PixelP2[9] = new KeyValuePair<Vector2, Vector2>(new Vector2(640, 0), new Vector2(128, 128));

        //Masked Boy
        D_MaskedBoy[0] = new KeyValuePair<Vector2, Vector2>(new Vector2(256, 1024), new Vector2(256, 256));
        // The MaskedBoy, Alien and Beer tables use a 256 by 256 size for every entry.
        D_MaskedBoy[1] = new KeyValuePair<Vector2, Vector2>(new Vector2(0, 2432), new Vector2(256, 256));
        D_MaskedBoy[2] = new KeyValuePair<Vector2, Vector2>(new Vector2(256, 1792), new Vector2(256, 256));
        D_MaskedBoy[3] = new KeyValuePair<Vector2, Vector2>(new Vector2(1024, 1280), new Vector2(256, 256));
        D_MaskedBoy[4] = new KeyValuePair<Vector2, Vector2>(new Vector2(1536, 768), new Vector2(256, 256));
        D_MaskedBoy[5] = new KeyValuePair<Vector2, Vector2>(new Vector2(512, 2048), new Vector2(256, 256));
        D_MaskedBoy[6] = new KeyValuePair<Vector2, Vector2>(new Vector2(1024, 1024), new Vector2(256, 256));
        D_MaskedBoy[7] = new KeyValuePair<Vector2, Vector2>(new Vector2(512, 1280), new Vector2(256, 256));
        D_MaskedBoy[8] = new KeyValuePair<Vector2, Vector2>(new Vector2(1024, 1792), new Vector2(256, 256));
        D_MaskedBoy[9] = new KeyValuePair<Vector2, Vector2>(new Vector2(1024, 1536), new Vector2(256, 256));

        //AlienP1
        D_AlienP1[0] = new KeyValuePair<Vector2, Vector2>(new Vector2(2048, 2176), new Vector2(256, 256));
        // Several AlienP1 positions reappear in other tables; e.g. entry 4 matches MaskedBoy entry
        // 0.
        D_AlienP1[1] = new KeyValuePair<Vector2, Vector2>(new Vector2(2048, 768), new Vector2(256, 256));
        D_AlienP1[2] = new KeyValuePair<Vector2, Vector2>(new Vector2(1024, 2304), new Vector2(256, 256));
        D_AlienP1[3] = new KeyValuePair<Vector2, Vector2>(new Vector2(2048, 1024), new Vector2(256, 256));
        D_AlienP1[4] = new KeyValuePair<Vector2, Vector2>(new Vector2(256, 1024), new Vector2(256, 256));
        D_AlienP1[5] = new KeyValuePair<Vector2, Vector2>(new Vector2(512, 0), new Vector2(256, 256));
        D_AlienP1[6] = new KeyValuePair<Vector2, Vector2>(new Vector2(1536, 512), new Vector2(256, 256));
        D_AlienP1[7] = new KeyValuePair<Vector2, Vector2>(new Vector2(0, 2176), new Vector2(256, 256));
        D_AlienP1[8] = new KeyValuePair<Vector2, Vector2>(new Vector2(768, 0), new Vector2(256, 256));
        D_AlienP1[9] = new KeyValuePair<Vector2, Vector2>(new Vector2(1024, 1024), new Vector2(256, 256));

        //AlienP2
        D_AlienP2[0] = new KeyValuePair<Vector2, Vector2>(new Vector2(2048, 1664), new Vector2(256, 256));
        // In AlienP2, entries 4 and 8 hold the same position.
        D_AlienP2[1] = new KeyValuePair<Vector2, Vector2>(new Vector2(256, 1024), new Vector2(256, 256));
        D_AlienP2[2] = new KeyValuePair<Vector2, Vector2>(new Vector2(768, 0), new Vector2(256, 256));
        D_AlienP2[3] = new KeyValuePair<Vector2, Vector2>(new Vector2(1536, 512), new Vector2(256, 256));
        D_AlienP2[4] = new KeyValuePair<Vector2, Vector2>(new Vector2(1024, 1024), new Vector2(256, 256));
        D_AlienP2[5] = new KeyValuePair<Vector2, Vector2>(new Vector2(2048, 1280), new Vector2(256, 256));
        D_AlienP2[6] = new KeyValuePair<Vector2, Vector2>(new Vector2(1536, 1536), new Vector2(256, 256));
        D_AlienP2[7] = new KeyValuePair<Vector2, Vector2>(new Vector2(2048, 512), new Vector2(256, 256));
        D_AlienP2[8] = new KeyValuePair<Vector2, Vector2>(new Vector2(1024, 1024), new Vector2(256, 256));
        D_AlienP2[9] = new KeyValuePair<Vector2, Vector2>(new Vector2(512, 0), new Vector2(256, 256));

        //BeerP1
        D_BeerP1[0] = new KeyValuePair<Vector2, Vector2>(new Vector2(1536, 1792), new Vector2(256, 256));
        // BeerP1 entry 9 and BeerP2 entry 8 hold the same position.
        D_BeerP1[1] = new KeyValuePair<Vector2, Vector2>(new Vector2(1280, 1536), new Vector2(256, 256));
        D_BeerP1[2] = new KeyValuePair<Vector2, Vector2>(new Vector2(1792, 0), new Vector2(256, 256));
        D_BeerP1[3] = new KeyValuePair<Vector2, Vector2>(new Vector2(1536, 1280), new Vector2(256, 256));
        D_BeerP1[4] = new KeyValuePair<Vector2, Vector2>(new Vector2(512, 0), new Vector2(256, 256));
        D_BeerP1[5] = new KeyValuePair<Vector2, Vector2>(new Vector2(512, 2048), new Vector2(256, 256));
        D_BeerP1[6] = new KeyValuePair<Vector2, Vector2>(new Vector2(1024, 1280), new Vector2(256, 256));
        D_BeerP1[7] = new KeyValuePair<Vector2, Vector2>(new Vector2(2048, 1792), new Vector2(256, 256));
        D_BeerP1[8] = new KeyValuePair<Vector2, Vector2>(new Vector2(1792, 1792), new Vector2(256, 256));
        D_BeerP1[9] = new KeyValuePair<Vector2, Vector2>(new Vector2(1024, 1024), new Vector2(256, 256));

        //BeerP2
        D_BeerP2[0] = new KeyValuePair<Vector2, Vector2>(new Vector2(2048, 1024), new Vector2(256, 256));
        // BeerP2 entry 1 matches BeerP1 entry 4.
        D_BeerP2[1] = new KeyValuePair<Vector2, Vector2>(new Vector2(512, 0), new Vector2(256, 256));
        D_BeerP2[2] = new KeyValuePair<Vector2, Vector2>(new Vector2(1792, 1536), new Vector2(256, 256));
        D_BeerP2[3] = new KeyValuePair<Vector2, Vector2>(new Vector2(512, 1792), new Vector2(256, 256));
        D_BeerP2[4] = new KeyValuePair<Vector2, Vector2>(new Vector2(1024, 1280), new Vector2(256, 256));
        D_BeerP2[5] = new KeyValuePair<Vector2, Vector2>(new Vector2(256, 2048), new Vector2(256, 256));
        D_BeerP2[6] = new KeyValuePair<Vector2, Vector2>(new Vector2(1792, 0), new Vector2(256, 256));
        D_BeerP2[7] = new KeyValuePair<Vector2, Vector2>(new Vector2(2048, 2176), new Vector2(256, 256));
        D_BeerP2[8] = new KeyValuePair<Vector2, Vector2>(new Vector2(1024, 1024), new Vector2(256, 256));
        D_BeerP2[9] = new KeyValuePair<Vector2, Vector2>(new Vector2(1024, 2048), new Vector2(256, 256));
    }

}
