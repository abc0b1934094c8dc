/*
 * Runs the card-pack flow: it builds the shop's pack offers and the tournament reward packs, opens
 * a chosen pack into a list of RoundData cards, plays a staged reveal of one chosen card, then
 * lists every card and adds them to the saved collection. Tournament packs come from GetPacks once
 * the victories field is set; shop packs come from SpendThisPack, paid in coins or granted after a
 * finished rewarded video. Each pack button is bound by method name through NGUI EventDelegates to
 * an opener, which rolls an interstitial ad and starts OpenPack with a rating cap. The end of the
 * reveal binds the card to ShowPack, and ShowPack binds the finish button to NextPack. randomAd,
 * pack_count and the two object lists carry state between these steps, so each pack must go
 * through open, show and next in that order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using TheNextFlow.UnityPlugins;

/// <summary>
/// Scene component reached through the static instance; the UIGrid and GameObject fields are set in
/// the Inspector, and the two lists track the objects this class creates so it can hide, show or
/// destroy them later.
/// </summary>
public class PackManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; the last PackManager to wake is the one every caller reaches.
    /// </summary>
    public static PackManager instance;
    /// <summary>
    /// Holds both tournament and shop pack buttons; each child is named after its Pack's pack_id,
    /// which NextPack compares against to find the opened one.
    /// </summary>
    public UIGrid pack_grid;
    /// <summary>
    /// Receives one TopPlayer card per pack card in ShowPack; NextPack empties it again.
    /// </summary>
    public UIGrid player_grid;

    /// <summary>
    /// Only the regular shop grid is filled here, and Create_Pack_Visual re-enables it whatever
    /// parent it is given.
    /// </summary>
    public UIGrid pack_shop_grid_regular;
    public UIGrid pack_shop_grid_limited;

    /// <summary>
    /// Prefab cloned for every openable pack button, in both the tournament and shop flows.
    /// </summary>
    public GameObject pack_object;
    public GameObject finishButton;
    /// <summary>
    /// Prefab for one shop offer; Create_Pack_Visual reads its children by index, so the prefab's
    /// child order must match those indexes.
    /// </summary>
    public GameObject pack_item;

    /// <summary>
    /// Side panels that rest at x ±441 and slide in to ±178 only for walkout reveals; children 3, 4
    /// and 5 hold the rating label, flag sprite and club logo texture.
    /// </summary>
    public GameObject billboardLeft;
    public GameObject billboardRight;
    /// <summary>
    /// Turned on at the end of a walkout reveal and off again in ShowPack.
    /// </summary>
    public GameObject fire_works;

    /// <summary>
    /// Enabled once the revealed card can be tapped; ShowPack disables it.
    /// </summary>
    public UILabel tapCard;

    /// <summary>
    /// Cards instantiated by ShowPack for the current pack; NextPack destroys them and clears the
    /// list.
    /// </summary>
    List<GameObject> player_objects = new List<GameObject>();
    /// <summary>
    /// Only tournament pack buttons from GetPacks; shop packs from GetPack_Shop are never added, so
    /// the show and hide loops over this list leave shop packs alone.
    /// </summary>
    List<GameObject> pack_objects = new List<GameObject>();


    // Set by the reward dialog's OK: the count the dialog was given, minus one.
    public int victories;
    /// <summary>
    /// Tournament packs opened in the current reward, incremented in OpenPack and reset to 0 by
    /// NextPack after the third.
    /// </summary>
    int pack_count;

    string p_sprite_name;
    string p_func;

    /// <summary>
    /// Roll made by whichever opener ran last; ShowPack reads it again, so a roll of 0 both
    /// requests an interstitial at open time and shows one after the reveal.
    /// </summary>
    int randomAd;

    /// <summary>
    /// Sets the singleton early so other components can use it from their own Start.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Builds the four regular shop offers in display order; the two numbers are the coin price and
    /// the video cost, and each offer carries the name of its opener method.
    /// </summary>
    private void Start()
    {
        // The opener name must match one of the (GameObject, Pack) methods below, because it is
        // bound by name only when the pack is bought.
        Create_Pack_Visual(pack_shop_grid_regular.transform, "OpenLegendRegular"                , "SPECIAL PACK"                    , "At least 1 icon card. Improved chance of packing special and high rated players." , 100000, 2000, "silverpack");
        Create_Pack_Visual(pack_shop_grid_regular.transform, "OpenGoldPremiumPackRegular"      , "GOLD PREMIUM"                    , "Get the newest top players! Improved chance of packing player from Team of the Week.", 50000, 1000, "goldpack");
        Create_Pack_Visual(pack_shop_grid_regular.transform, "OpenGoldPackRegular"             , "GOLD RARE"                       , "Great value to improve your squads! Chance of packing players rated up to 83."       , 20000,  400, "goldpack");
        Create_Pack_Visual(pack_shop_grid_regular.transform, "OpenSilverPackRegular"           , "GOLD"                            , "Great pack to complete low rated cards collection and get players required for SBC."  , 10000,  200, "goldpack");
    }

    /// <summary>
    /// Entry point for tournament rewards; victories must be set before this call, since GetPacks
    /// reads it after a 0.2 second wait.
    /// </summary>
    public void GeneratePacksTournament()
    {
        StartCoroutine(GetPacks());
    }

    /// <summary>
    /// Creates three pack buttons for the clamped victory count: 1 gives three
    /// OpenSilverPackRegular packs, 2 gives two OpenGoldPackRegular and one OpenSilverPackRegular,
    /// 3 gives two OpenGoldPackRegular and one OpenGoldPremiumPackRegular, and 4 gives three
    /// OpenGoldPremiumPackRegular. The clamp writes back into victories, so the stored value
    /// changes too.
    /// </summary>
    IEnumerator GetPacks()
    {
        yield return new WaitForSeconds(.2f);
        // Victories are clamped to 1..4. A count of 0 gives -1, which matches no branch, so no
        // packs are created.

        if (victories == 0) victories = 1;
        else if (victories > 4) victories = 4;


        if (victories == 1)
        {
            for (int i = 0; i < 3 ; i++)
            {
                // Each button gets its own Pack with a fresh id and arivedFromShop false, so
                // OpenPack counts it toward pack_count and NextPack keeps it on the tournament
                // path.
                Pack tmp = new Pack();
                tmp.pack_id = Manager.instance.generateID();
                tmp.arivedFromShop = false;
                GameObject gameObject = NGUITools.AddChild(pack_grid.gameObject, pack_object);
                gameObject.GetComponent<UISprite>().spriteName = "goldpack";
                // Naming the object after the id is what lets NextPack match the button back to
                // its Pack.
                gameObject.name = tmp.pack_id;
                NGUITools.SetActive(gameObject, true);
                // NGUI resolves the method by name on this component; parameters[0] and [1] map to
                // the opener's GameObject and Pack arguments, so every opener must keep that
                // signature.
                EventDelegate tmp_del = new EventDelegate(this, "OpenSilverPackRegular");
                tmp_del.parameters[0].value = gameObject;
                tmp_del.parameters[1].value = tmp;
                EventDelegate.Set(gameObject.GetComponent<UIEventTrigger>().onClick, tmp_del);
                pack_objects.Add(gameObject);
            }
            pack_grid.enabled = true;
        }
        else if (victories == 2)
        {
            for (int i = 0; i < 2; i++)
            {
                Pack tmp = new Pack();
                tmp.pack_id = Manager.instance.generateID();
                tmp.arivedFromShop = false;
                GameObject gameObject = NGUITools.AddChild(pack_grid.gameObject, pack_object);
                gameObject.GetComponent<UISprite>().spriteName = "goldpack";
                gameObject.name = tmp.pack_id;
                NGUITools.SetActive(gameObject, true);
                EventDelegate tmp_del = new EventDelegate(this, "OpenGoldPackRegular");
                tmp_del.parameters[0].value = gameObject;
                tmp_del.parameters[1].value = tmp;
                EventDelegate.Set(gameObject.GetComponent<UIEventTrigger>().onClick, tmp_del);
                pack_objects.Add(gameObject);
            }

            // The third pack of a two-victory reward is a separate OpenSilverPackRegular pack with
            // the silverpack sprite.
            Pack tmp2 = new Pack();
            tmp2.pack_id = Manager.instance.generateID();
            tmp2.arivedFromShop = false;
            GameObject gameObject2 = NGUITools.AddChild(pack_grid.gameObject, pack_object);
            gameObject2.GetComponent<UISprite>().spriteName = "silverpack";
            gameObject2.name = tmp2.pack_id;
            NGUITools.SetActive(gameObject2, true);
            EventDelegate tmp_del2 = new EventDelegate(this, "OpenSilverPackRegular");
            tmp_del2.parameters[0].value = gameObject2;
            tmp_del2.parameters[1].value = tmp2;
            EventDelegate.Set(gameObject2.GetComponent<UIEventTrigger>().onClick, tmp_del2);
            pack_objects.Add(gameObject2);

            pack_grid.enabled = true;
        }
        else if (victories == 3)
        {
            for (int i = 0; i < 3; i++)
            {
                Pack tmp = new Pack();
                tmp.pack_id = Manager.instance.generateID();
                tmp.arivedFromShop = false;
                GameObject gameObject = NGUITools.AddChild(pack_grid.gameObject, pack_object);
                gameObject.GetComponent<UISprite>().spriteName = "goldpack";
                gameObject.name = tmp.pack_id;
                NGUITools.SetActive(gameObject, true);

                // i is 0 and 1 for the two gold rare packs and 2 for the premium one, which is
                // added last.
                if (i < 2)
                {
                    EventDelegate tmp_del = new EventDelegate(this, "OpenGoldPackRegular");
                    tmp_del.parameters[0].value = gameObject;
                    tmp_del.parameters[1].value = tmp;
                    EventDelegate.Set(gameObject.GetComponent<UIEventTrigger>().onClick, tmp_del);
                }
                else
                {
                    EventDelegate tmp_del = new EventDelegate(this, "OpenGoldPremiumPackRegular");
                    tmp_del.parameters[0].value = gameObject;
                    tmp_del.parameters[1].value = tmp;
                    EventDelegate.Set(gameObject.GetComponent<UIEventTrigger>().onClick, tmp_del);
                }
                pack_objects.Add(gameObject);
            }
            pack_grid.enabled = true;
        }
        else if (victories == 4)
        {
            for (int i = 0; i < 3; i++)
            {
                Pack tmp = new Pack();
                tmp.pack_id = Manager.instance.generateID();
                tmp.arivedFromShop = false;
                GameObject gameObject = NGUITools.AddChild(pack_grid.gameObject, pack_object);
                gameObject.GetComponent<UISprite>().spriteName = "goldpack";
                gameObject.name = tmp.pack_id;
                NGUITools.SetActive(gameObject, true);
                EventDelegate tmp_del = new EventDelegate(this, "OpenGoldPremiumPackRegular");
                tmp_del.parameters[0].value = gameObject;
                tmp_del.parameters[1].value = tmp;
                EventDelegate.Set(gameObject.GetComponent<UIEventTrigger>().onClick, tmp_del);
                pack_objects.Add(gameObject);
            }
            pack_grid.enabled = true;
        }
    }

    /// <summary>
    /// Lowest tier: Range(0, 2) with ints returns 0 or 1, so an interstitial is requested half the
    /// time, and the pack opens with a rating cap of 79.
    /// </summary>
    void OpenSilverPackRegular(GameObject packObject, Pack p)
    {
        randomAd = UnityEngine.Random.Range(0, 2);
        if (randomAd == 0)
        {
            Admob.instance.RequestInterstitialAds();
        }
        // OpenPack sets p.used, so a later tap on the same button opens nothing, though it still
        // rolls and may request an ad.
        if (!p.used  )
        {
            StartCoroutine(OpenPack(packObject, p, 69, 79));
        }
    }

    /// <summary>
    /// Range(0, 3) gives a one-in-three ad request; the cap of 83 selects the Gold up to 83 or
    /// Scream key-card pool in OpenPack.
    /// </summary>
    void OpenGoldPackRegular(GameObject packObject, Pack p)
    {
        randomAd = UnityEngine.Random.Range(0, 3);
        if (randomAd == 0)
        {
            Admob.instance.RequestInterstitialAds();
        }
        if (!p.used )
        {
            StartCoroutine(OpenPack(packObject, p, 78, 83));
        }
    }

    /// <summary>
    /// One-in-four ad request, then a roll for the cap: rn runs 0 to 31, so 90 comes up 1 time in
    /// 32, 88 1 time in 32 and 85 in the other 30. Each cap picks a different key-card pool in
    /// OpenPack, and only 90 and 88 trigger the walkout.
    /// </summary>
    void OpenGoldPremiumPackRegular(GameObject packObject, Pack p)
    {
        randomAd = UnityEngine.Random.Range(0, 4);
        if (randomAd == 0)
        {
            Admob.instance.RequestInterstitialAds();
        }
        int rn = UnityEngine.Random.Range(0, 32);
        int valuePick = 0;
        if (rn == 0)
        {
            valuePick = 90;
        }
        else if (rn == 1)
        {
            valuePick = 88;
        }
        else
        {
            valuePick = 85;
        }
        if (!p.used )
        {
            StartCoroutine(OpenPack(packObject, p, 84, valuePick));
        }
    }

    /// <summary>
    /// One-in-five ad request; the cap of 98 is the only one that draws the extra card from the
    /// whole Icon pool.
    /// </summary>
    void OpenLegendRegular(GameObject packObject, Pack p)
    {
        randomAd = UnityEngine.Random.Range(0, 5);
        if (randomAd == 0)
        {
            Admob.instance.RequestInterstitialAds();
        }
        if (!p.used)
        {
            StartCoroutine(OpenPack(packObject, p, 85, 98));
        }
    }


    /// <summary>
    /// Fills p.data and plays the reveal. Up to eight base cards come from Gold cards rated 77 up
    /// to max_rating plus every Silver card, then one key card is appended from a pool chosen by
    /// max_rating, so a full pack holds nine. The coroutine ends by binding the revealed card to
    /// ShowPack.
    /// </summary>
    IEnumerator OpenPack(GameObject packObject, Pack p, int min_rating, int max_rating)
    {
        // Counted before the reveal, so pack_count already includes this pack when NextPack checks
        // it.
        if (!p.arivedFromShop) pack_count++;
        RoundData[] cardPool = Array.FindAll(PlayerGenerator.instance.allRoundData, c => (c.Rating >= 77 && c.Rating <= max_rating && c.Card_Type == "Gold") || c.Card_Type == "Silver").ToArray<RoundData>();
        // Set before the first yield, so the flag is already true by the time the player can tap
        // again and a second opening of the same Pack is refused.
        p.used = true;

        // Decides whether the billboard sequence and fireworks run; only the 98, 90 and 88 caps
        // set it.
        bool walkout = false;
        // Take(8) returns fewer cards when the pool is smaller; ToList fixes the random order
        // once, so later reads of p.data see the same cards.
        IEnumerable<RoundData> someItems = PickSomeInRandomOrder(cardPool.ToList(), 8);
        p.data = someItems.ToList();


        // Each branch indexes its pool with Range(0, Count), so each pool needs at least one card.
        if (max_rating == 98)
        {
            // Any Icon, at any rating.
            List<RoundData> keyCardPool = Array.FindAll(PlayerGenerator.instance.allRoundData, c => c.Card_Type == "Icon").ToList();
            RoundData keyCard = keyCardPool[UnityEngine.Random.Range(0, keyCardPool.Count)];
            walkout = true;
            p.data.Add(keyCard);
        }
        else if (max_rating == 90 || max_rating == 88 || max_rating == 85)
        {
            if (max_rating == 90)
            {
                // The rating limit applies only to Icons; every Gold Inform, OTW and Scream card
                // qualifies at any rating.
                List<RoundData> keyCardPool = Array.FindAll(PlayerGenerator.instance.allRoundData, c => (c.Rating <= 90 && c.Card_Type == "Icon") || c.Card_Type == "Gold Inform" || c.Card_Type == "OTW" || c.Card_Type == "Scream").ToList();
                RoundData keyCard = keyCardPool[UnityEngine.Random.Range(0, keyCardPool.Count)];
                p.data.Add(keyCard);
                walkout = true;
            }
            else if (max_rating == 88)
            {
                // Here the limit applies only to Gold Inform; OTW and Scream cards pass at any
                // rating.
                List<RoundData> keyCardPool = Array.FindAll(PlayerGenerator.instance.allRoundData, c => (c.Rating <= 88 && c.Card_Type == "Gold Inform") || c.Card_Type == "OTW" || c.Card_Type == "Scream").ToList();
                RoundData keyCard = keyCardPool[UnityEngine.Random.Range(0, keyCardPool.Count)];
                p.data.Add(keyCard);
                walkout = true;
            }
            else if (max_rating == 85)
            {
                // Gold rated 85 or lower, or any Scream; the common premium result gets no
                // walkout.
                List<RoundData> keyCardPool = Array.FindAll(PlayerGenerator.instance.allRoundData, c => (c.Rating <= 85 && c.Card_Type == "Gold") || c.Card_Type == "Scream").ToList();
                RoundData keyCard = keyCardPool[UnityEngine.Random.Range(0, keyCardPool.Count)];
                p.data.Add(keyCard);
                walkout = false;
            }
        }
        else if (max_rating == 83)
        {
            // Same shape as the 85 pool with the limit lowered to 83.
            List<RoundData> keyCardPool = Array.FindAll(PlayerGenerator.instance.allRoundData, c => (c.Rating <= 83 && c.Card_Type == "Gold") || c.Card_Type == "Scream").ToList();
            RoundData keyCard = keyCardPool[UnityEngine.Random.Range(0, keyCardPool.Count)];
            p.data.Add(keyCard);
            walkout = false;
        }
        else if (max_rating == 79)
        {
            // Any card type rated 79 or lower.
            List<RoundData> keyCardPool = Array.FindAll(PlayerGenerator.instance.allRoundData, c => c.Rating <= 79).ToList();
            RoundData keyCard = keyCardPool[UnityEngine.Random.Range(0, keyCardPool.Count)];
            p.data.Add(keyCard);
            walkout = false;
        }

        // Hides every other visible tournament pack so only the opened one stays on screen;
        // NextPack shows them again.
        for (int i = 0; i < pack_objects.Count; i++)
        {
            if (pack_objects[i].activeInHierarchy)
            {
                if (pack_objects[i].Equals(packObject))
                {
                    continue;
                }
                else
                {
                    pack_objects[i].SetActive(false);
                }
            }
        }

        // Moved out of pack_grid onto the packs page, then scaled 1.8 times and centred over half
        // a second.
        packObject.transform.parent = MainMenyManager.instance.packsPage.transform;
        TweenScale.Begin(packObject, .5f, new Vector3(1.8f, 1.8f, 1.8f));
        TweenPosition.Begin(packObject, .5f, Vector3.zero);
        yield return new WaitForSeconds(.5f);

        // Turning it to 90 degrees on Y puts it edge-on while it fades; the reveal card starts
        // from the same 90 degrees and turns to 0, so the two read as one flip.
        TweenRotation.Begin(packObject, .5f, Quaternion.Euler(new Vector3(0, 90, 0)));
        TweenAlpha.Begin(packObject, .5f, 0, 0);

        // Picks the card to reveal: the first card in p.data whose League is Legends or whose type
        // is Gold Inform, Scream, OTW, Hero or SBC, else the highest rated. The else branch resets
        // to the highest-rated card on each plain card, but a later special card still replaces it
        // and stops the loop. For cards rated 80, 84 and then a Scream 82, the Scream is shown;
        // with no special card the 84 is shown. An empty list leaves the blank new RoundData.
        RoundData foundItem = new RoundData();

        for (int i = 0; i < p.data.Count; i++)
        {
            if (p.data[i].League.Equals("Legends"))
            {
                foundItem = p.data[i];
                break;
            }
            else if (p.data[i].Card_Type.Equals("Gold Inform"))
            {
                foundItem = p.data[i];
                break;
            }
            else if (p.data[i].Card_Type.Equals("Scream"))
            {
                foundItem = p.data[i];
                break;
            }
            else if (p.data[i].Card_Type.Equals("OTW"))
            {
                foundItem = p.data[i];
                break;
            }
            else if (p.data[i].Card_Type.Equals("Hero"))
            {
                foundItem = p.data[i];
                break;
            }
            else if (p.data[i].Card_Type.Equals("SBC"))
            {
                foundItem = p.data[i];
                break;
            }
            else
            {
                foundItem = p.data.OrderByDescending(item => item.Rating).First();
            }
        }

        yield return new WaitForSeconds(.5f);
        // Loaded from Resources, so the prefab must sit at Players/best_player_pack under a
        // Resources folder.
        GameObject gameObject = Instantiate(Resources.Load("Players/best_player_pack"), Vector3.zero, Quaternion.identity) as GameObject;
        TweenRotation cardFlip = TweenRotation.Begin(gameObject, .5f, Quaternion.Euler(new Vector3(0, 0, 0)));
        // from is set after Begin so the flip runs from 90 degrees to 0.
        cardFlip.from = new Vector3(0, 90, 0);


        // Puts both billboards back off screen and their rating, flag and logo children back to
        // zero scale, zero alpha and starting sizes, since a previous walkout reveal left them
        // moved and resized.
        billboardLeft.transform.localPosition = new Vector3(-441, 0, 0);
        billboardRight.transform.localPosition = new Vector3(441, 0, 0);

        //rating
        billboardLeft.transform.GetChild(3).localScale = Vector3.zero;
        billboardRight.transform.GetChild(3).localScale = Vector3.zero;

        billboardLeft.transform.GetChild(3).localPosition = new Vector3(6.099961f, 0, 0);
        billboardRight.transform.GetChild(3).localPosition = new Vector3(-6.099961f, 0, 0);

        billboardLeft.transform.GetChild(3).GetComponent<UILabel>().alpha = 0;
        billboardRight.transform.GetChild(3).GetComponent<UILabel>().alpha = 0;

        billboardLeft.transform.GetChild(3).GetComponent<UILabel>().width = 100;
        billboardRight.transform.GetChild(3).GetComponent<UILabel>().width = 100;

        billboardLeft.transform.GetChild(3).GetComponent<UILabel>().height = 100;
        billboardRight.transform.GetChild(3).GetComponent<UILabel>().height = 100;

        //flag
        billboardLeft.transform.GetChild(4).localScale = Vector3.zero;
        billboardRight.transform.GetChild(4).localScale = Vector3.zero;

        billboardLeft.transform.GetChild(4).localPosition = new Vector3(6.099961f, 0, 0);
        billboardRight.transform.GetChild(4).localPosition = new Vector3(-6.099961f, 0, 0);

        billboardLeft.transform.GetChild(4).GetComponent<UISprite>().alpha = 0;
        billboardRight.transform.GetChild(4).GetComponent<UISprite>().alpha = 0;

        billboardLeft.transform.GetChild(4).GetComponent<UISprite>().width = 129;
        billboardRight.transform.GetChild(4).GetComponent<UISprite>().width = 129;

        billboardLeft.transform.GetChild(4).GetComponent<UISprite>().height = 75;
        billboardRight.transform.GetChild(4).GetComponent<UISprite>().height = 75;

        //logo
        billboardLeft.transform.GetChild(5).localScale = Vector3.zero;
        billboardRight.transform.GetChild(5).localScale = Vector3.zero;

        billboardLeft.transform.GetChild(5).localPosition = new Vector3(6.099961f, 0, 0);
        billboardRight.transform.GetChild(5).localPosition = new Vector3(-6.099961f, 0, 0);

        billboardLeft.transform.GetChild(5).GetComponent<UITexture>().alpha = 0;
        billboardRight.transform.GetChild(5).GetComponent<UITexture>().alpha = 0;

        billboardLeft.transform.GetChild(5).GetComponent<UITexture>().width = 100;
        billboardRight.transform.GetChild(5).GetComponent<UITexture>().width = 100;

        billboardLeft.transform.GetChild(5).GetComponent<UITexture>().height = 100;
        billboardRight.transform.GetChild(5).GetComponent<UITexture>().height = 100;

        // Only a walkout slides the billboards into view; otherwise they stay at ±441.
        if (walkout)
        {
            TweenPosition.Begin(billboardLeft, .5f, new Vector3(-178, 0, 0));
            TweenPosition.Begin(billboardRight, .5f, new Vector3(178, 0, 0));
        }


        // The billboards are filled for every pack, even when walkout keeps them off screen.
        billboardLeft.transform.GetChild(3).GetComponent<UILabel>().text = "" + foundItem.Rating;
        billboardLeft.transform.GetChild(4).GetComponent<UISprite>().spriteName = foundItem.Nationality;

        billboardRight.transform.GetChild(3).GetComponent<UILabel>().text = "" + foundItem.Rating;
        billboardRight.transform.GetChild(4).GetComponent<UISprite>().spriteName = foundItem.Nationality;

        gameObject.transform.parent = MainMenyManager.instance.packsPage.transform;
        gameObject.transform.localScale = Vector3.one;
        // Card children by index: 0 name, 1 rating, 2 position, 3 player picture, 4 flag, 5 club
        // image, 6 a marker toggled by ownership below.
        gameObject.transform.GetChild(0).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectLastName(foundItem);
        gameObject.transform.GetChild(1).GetComponent<UILabel>().text = "" + foundItem.Rating;
        gameObject.transform.GetChild(2).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectPosition(foundItem.Club_Position);

        // The name colour follows the card type; alpha 0 hides the label until it fades in near
        // the end.
        if (foundItem.Card_Type == "Gold Inform" || foundItem.Card_Type == "OTW")
        {
            gameObject.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
            gameObject.transform.GetChild(0).GetComponent<UILabel>().alpha = 0;
        }
        else if (foundItem.Card_Type == "Hero")
        {
            gameObject.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("8a7caf");
            gameObject.transform.GetChild(0).GetComponent<UILabel>().alpha = 0;
        }
        else if (foundItem.Card_Type == "SBC")
        {
            gameObject.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
            gameObject.transform.GetChild(0).GetComponent<UILabel>().alpha = 0;
        }
        else if (foundItem.Card_Type == "Scream")
        {
            gameObject.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("000000");
            gameObject.transform.GetChild(0).GetComponent<UILabel>().alpha = 0;
        }
        else
        {
            gameObject.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
            gameObject.transform.GetChild(0).GetComponent<UILabel>().alpha = 0;
        }

        // Rating and position share one colour per type; Gold Inform and Hero get the default
        // here, unlike the name colour above.
        if (foundItem.Card_Type == "OTW")
        {
            gameObject.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
            gameObject.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
            gameObject.transform.GetChild(1).GetComponent<UILabel>().alpha = 0;
            gameObject.transform.GetChild(2).GetComponent<UILabel>().alpha = 0;
        }
        else if (foundItem.Card_Type == "SBC")
        {
            gameObject.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
            gameObject.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
            gameObject.transform.GetChild(1).GetComponent<UILabel>().alpha = 0;
            gameObject.transform.GetChild(2).GetComponent<UILabel>().alpha = 0;
        }
        else if (foundItem.Card_Type == "Scream")
        {
            gameObject.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
            gameObject.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
            gameObject.transform.GetChild(1).GetComponent<UILabel>().alpha = 0;
            gameObject.transform.GetChild(2).GetComponent<UILabel>().alpha = 0;
        }
        else
        {
            gameObject.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
            gameObject.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
            gameObject.transform.GetChild(1).GetComponent<UILabel>().alpha = 0;
            gameObject.transform.GetChild(2).GetComponent<UILabel>().alpha = 0;
        }

        // Checked before ShowPack adds this pack to the collection, so child 6 is active only when
        // the player does not already own this card's Id.
        bool containsItem = SaveLoadCards.instance.cardToSave.Any(item => item.Id == foundItem.Id);

        if (containsItem)
        {
            gameObject.transform.GetChild(6).gameObject.SetActive(false);
        }
        else
        {
            gameObject.transform.GetChild(6).gameObject.SetActive(true);
        }

        // The sequence does not wait for these image downloads; each runs in its own coroutine.
        StartCoroutine(gameObject.transform.GetChild(3).GetComponent<DownloadImage>().coDownloadImage(foundItem.Id));
        StartCoroutine(gameObject.transform.GetChild(5).GetComponent<DownloadClubImage>().coDownloadImage(foundItem.Club_Id));
        StartCoroutine(billboardLeft.transform.GetChild(5).GetComponent<DownloadClubImage>().coDownloadImage(foundItem.Club_Id));
        StartCoroutine(billboardRight.transform.GetChild(5).GetComponent<DownloadClubImage>().coDownloadImage(foundItem.Club_Id));

        gameObject.transform.GetChild(4).GetComponent<UISprite>().spriteName = foundItem.Nationality;
        // The card background sprite is chosen from the card type.
        gameObject.transform.GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(foundItem.Card_Type);

        // Reveal order, about a second apart: flag and position, club logo, picture, then name and
        // rating. On a walkout, flag, logo and rating each also pop up on both billboards and
        // slide back out a second later.
        yield return new WaitForSeconds(1f);
        TweenAlpha.Begin(gameObject.transform.GetChild(4).gameObject, .5f, 1, 0);
        TweenAlpha.Begin(gameObject.transform.GetChild(2).gameObject, .5f, 1, 0);
        TweenScale.Begin(gameObject.transform.GetChild(4).gameObject, .5f, Vector3.one);
        TweenScale.Begin(gameObject.transform.GetChild(2).gameObject, .5f, Vector3.one);

        if (walkout)
        {
            TweenAlpha.Begin(billboardLeft.transform.GetChild(4).gameObject, .5f, 1, 0);
            TweenScale.Begin(billboardLeft.transform.GetChild(4).gameObject, .5f, Vector3.one);
            TweenAlpha.Begin(billboardRight.transform.GetChild(4).gameObject, .5f, 1, 0);
            TweenScale.Begin(billboardRight.transform.GetChild(4).gameObject, .5f, Vector3.one);

            yield return new WaitForSeconds(1f);

            TweenPosition.Begin(billboardRight.transform.GetChild(4).gameObject, .3f, new Vector3(441, 0, 0));
            TweenPosition.Begin(billboardLeft.transform.GetChild(4).gameObject, .3f, new Vector3(-441, 0, 0));
        }

        yield return new WaitForSeconds(1f);

        TweenAlpha.Begin(gameObject.transform.GetChild(5).gameObject, .5f, 1, 0);
        TweenScale.Begin(gameObject.transform.GetChild(5).gameObject, .5f, Vector3.one);

        if (walkout)
        {
            TweenAlpha.Begin(billboardLeft.transform.GetChild(5).gameObject, .5f, 1, 0);
            TweenScale.Begin(billboardLeft.transform.GetChild(5).gameObject, .5f, Vector3.one);
            TweenAlpha.Begin(billboardRight.transform.GetChild(5).gameObject, .5f, 1, 0);
            TweenScale.Begin(billboardRight.transform.GetChild(5).gameObject, .5f, Vector3.one);

            yield return new WaitForSeconds(1f);

            TweenPosition.Begin(billboardRight.transform.GetChild(5).gameObject, .3f, new Vector3(441, 0, 0));
            TweenPosition.Begin(billboardLeft.transform.GetChild(5).gameObject, .3f, new Vector3(-441, 0, 0));
        }

        yield return new WaitForSeconds(1f);

        TweenAlpha.Begin(gameObject.transform.GetChild(3).gameObject, .5f, 1, 0);
        TweenScale.Begin(gameObject.transform.GetChild(3).gameObject, .5f, Vector3.one); //pic

        yield return new WaitForSeconds(1f);

        TweenAlpha.Begin(gameObject.transform.GetChild(0).gameObject, .5f, 1, 0);
        TweenAlpha.Begin(gameObject.transform.GetChild(1).gameObject, .5f, 1, 0);
        TweenScale.Begin(gameObject.transform.GetChild(0).gameObject, .5f, Vector3.one);
        TweenScale.Begin(gameObject.transform.GetChild(1).gameObject, .5f, Vector3.one);

        if (walkout)
        {
            TweenAlpha.Begin(billboardLeft.transform.GetChild(3).gameObject, .5f, 1, 0);
            TweenScale.Begin(billboardLeft.transform.GetChild(3).gameObject, .5f, Vector3.one);

            TweenAlpha.Begin(billboardRight.transform.GetChild(3).gameObject, .5f, 1, 0);
            TweenScale.Begin(billboardRight.transform.GetChild(3).gameObject, .5f, Vector3.one);

            yield return new WaitForSeconds(1f);

            TweenPosition.Begin(billboardRight.transform.GetChild(3).gameObject, .3f, new Vector3(441, 0, 0));
            TweenPosition.Begin(billboardLeft.transform.GetChild(3).gameObject, .3f, new Vector3(-441, 0, 0));
        
            // Fireworks run only on a walkout and stay on until ShowPack.
            fire_works.SetActive(true);
        }

        yield return new WaitForSeconds(1f);



        // On a walkout the billboard rating, logo and flag come back to fixed spots at smaller
        // sizes, 75 square and 100 by 57; the next reveal resets them before reuse.
        if (walkout)
        {
            //rating
            TweenPosition.Begin(billboardRight.transform.GetChild(3).gameObject, .3f, new Vector3(-6.099977f, 71, 0));
            TweenPosition.Begin(billboardLeft.transform.GetChild(3).gameObject, .3f, new Vector3(6.099977f, 71, 0));

            billboardRight.transform.GetChild(3).GetComponent<UILabel>().width = 75;
            billboardRight.transform.GetChild(3).GetComponent<UILabel>().height = 75;

            billboardLeft.transform.GetChild(3).GetComponent<UILabel>().width = 75;
            billboardLeft.transform.GetChild(3).GetComponent<UILabel>().height = 75;

            //logo
            TweenPosition.Begin(billboardRight.transform.GetChild(5).gameObject, .3f, new Vector3(-16, 0, 0));
            TweenPosition.Begin(billboardLeft.transform.GetChild(5).gameObject, .3f, new Vector3(16, 0, 0));

            billboardRight.transform.GetChild(5).GetComponent<UITexture>().width = 75;
            billboardRight.transform.GetChild(5).GetComponent<UITexture>().height = 75;

            billboardLeft.transform.GetChild(5).GetComponent<UITexture>().width = 75;
            billboardLeft.transform.GetChild(5).GetComponent<UITexture>().height = 75;

            //flag
            TweenPosition.Begin(billboardRight.transform.GetChild(4).gameObject, .3f, new Vector3(-11, -65, 0));
            TweenPosition.Begin(billboardLeft.transform.GetChild(4).gameObject, .3f, new Vector3(11, -65, 0));

            billboardRight.transform.GetChild(4).GetComponent<UISprite>().width = 100;
            billboardRight.transform.GetChild(4).GetComponent<UISprite>().height = 57;

            billboardLeft.transform.GetChild(4).GetComponent<UISprite>().width = 100;
            billboardLeft.transform.GetChild(4).GetComponent<UISprite>().height = 57;


            yield return new WaitForSeconds(1f);
        }

        // Only now is the card bound to ShowPack, so taps during the animation do not reach it.
        tapCard.enabled = true;
        EventDelegate tmp_del = new EventDelegate(this, "ShowPack");
        tmp_del.parameters[0].value = p;
        tmp_del.parameters[1].value = gameObject;
        EventDelegate.Set(gameObject.GetComponent<UIEventTrigger>().onClick, tmp_del);
    }

    /// <summary>
    /// Ends the reveal and lists the pack: cards sorted by rating, highest first, each shown as a
    /// TopPlayer card in player_grid and appended to SaveLoadCards.cardToSave. Then the finish
    /// button is bound to NextPack for this Pack and the collection is saved.
    /// </summary>
    public void ShowPack(Pack p, GameObject revealCard)
    {
        // randomAd still holds the roll from the last opener, so the interstitial shows here only
        // when that opener requested one.
        if (randomAd == 0)
        {
            StartCoroutine(Admob.instance.ShowInterstitial(1f));
        }
        TweenPosition.Begin(billboardRight, .3f, new Vector3(441, 0, 0));
        TweenPosition.Begin(billboardLeft.gameObject, .3f, new Vector3(-441, 0, 0));
        fire_works.SetActive(false);
        tapCard.enabled = false;
        revealCard.SetActive(false);
        // Sorted copy, so the reveal order in p.data is untouched; ratings 84, 90, 80 list as 90,
        // 84, 80.
        List<RoundData> sortedPack = p.data.OrderByDescending(o => o.Rating).ToList();
        for (int i = 0; i < sortedPack.Count; i++)
        {
            GameObject gameObject = Instantiate(Resources.Load("Players/TopPlayer"), Vector3.zero, Quaternion.identity) as GameObject;
            gameObject.transform.parent = player_grid.transform;
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.GetChild(0).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectLastName(sortedPack[i]);
            gameObject.transform.GetChild(1).GetComponent<UILabel>().text = "" + sortedPack[i].Rating;
            gameObject.transform.GetChild(2).GetComponent<UILabel>().text = HelperUnityEngine.instance.CorrectPosition(sortedPack[i].Club_Position);

            if (sortedPack[i].Card_Type == "Gold Inform" || sortedPack[i].Card_Type == "OTW")
            {
                gameObject.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
            }
            else if (sortedPack[i].Card_Type == "Hero")
            {
                gameObject.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("8a7caf");
            }
            else if (sortedPack[i].Card_Type == "SBC")
            {
                gameObject.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
            }
            else if (sortedPack[i].Card_Type == "Scream")
            {
                gameObject.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("000000");
            }
            else
            {
                gameObject.transform.GetChild(0).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
            }

            if (sortedPack[i].Card_Type == "OTW")
            {
                gameObject.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
                gameObject.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("f2df93");
            }
            else if (sortedPack[i].Card_Type == "SBC")
            {
                gameObject.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
                gameObject.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("d7e9f3");
            }
            else if (sortedPack[i].Card_Type == "Scream")
            {
                gameObject.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
                gameObject.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("fd6f25");
            }
            else
            {
                gameObject.transform.GetChild(1).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
                gameObject.transform.GetChild(2).GetComponent<UILabel>().color = HelperUnityEngine.instance.HexToColor("434343");
            }
            StartCoroutine(gameObject.transform.GetChild(3).GetComponent<DownloadImage>().coDownloadImage(sortedPack[i].Id));
            StartCoroutine(gameObject.transform.GetChild(5).GetComponent<DownloadClubImage>().coDownloadImage(sortedPack[i].Club_Id));
            gameObject.transform.GetChild(4).GetComponent<UISprite>().spriteName = sortedPack[i].Nationality;
            gameObject.transform.GetComponent<UISprite>().spriteName = CardManager.instance.SpriteName(sortedPack[i].Card_Type);

            player_objects.Add(gameObject);
            player_grid.enabled = true;

            // Checked before this card is added, so a card appearing twice in one pack counts its
            // second copy as a duplicate: dups goes up and child 6 is hidden.
            bool containsItem = SaveLoadCards.instance.cardToSave.Any(item => item.Id == sortedPack[i].Id);

            if (containsItem)
            {
                gameObject.transform.GetChild(6).gameObject.SetActive(false);
                sortedPack[i].dups++;
            }
            else
            {
                gameObject.transform.GetChild(6).gameObject.SetActive(true);
            }
            // Every card is added, owned or not; duplicates are tracked through dups, not skipped.
            SaveLoadCards.instance.cardToSave.Add(sortedPack[i]);
        }

        EventDelegate tmp_del = new EventDelegate(this, "NextPack");
        tmp_del.parameters[0].value = p;
        // Set replaces any earlier binding, so the button always finishes the pack just shown.
        EventDelegate.Set(finishButton.GetComponent<UIEventTrigger>().onClick, tmp_del);
        SaveLoadCards.instance.Save();

        finishButton.SetActive(true);
    }

    /// <summary>
    /// Clears the listed cards, shows the pack buttons again except the one just opened, then
    /// routes by origin: tournament packs stay on the packs page until the third is done, and shop
    /// packs return to the shop.
    /// </summary>
    public void NextPack(Pack p)
    {
        for (int i = 0; i < player_objects.Count; i++)
        {
            player_objects[i].gameObject.SetActive(false);
            // Moved out of player_grid so the next pack's layout does not include hidden cards,
            // and destroyed.
            player_objects[i].transform.parent = Manager.instance.UIRoot.transform;
            Destroy(player_objects[i]);
        }
        player_objects.Clear();

        for (int i = 0; i < pack_objects.Count; i++)
        {
            if (pack_objects[i].name.Equals(p.pack_id))
            {
                pack_objects[i].SetActive(false);
            }
            else
            {
                pack_objects[i].SetActive(true);
            }
        }

        if (!p.arivedFromShop)
        {
            // pack_count counts the tournament packs opened. Tournament rewards always give
            // exactly three packs, so the third opening returns to the draft and starts the count
            // again for the next reward.
            if (pack_count < 3)
            {
                // After the first of the three packs an interstitial is requested ahead of time.
                if (pack_count == 1)
                {
                    Admob.instance.RequestInterstitialAds();
                }
                for (int i = 0; i < pack_objects.Count; i++)
                {
                    if (pack_objects[i].name.Equals(p.pack_id))
                    {
                        pack_objects[i].SetActive(false);
                    }
                    else
                    {
                        pack_objects[i].SetActive(true);
                    }
                }
                pack_grid.enabled = true;
            }
            else if (pack_count == 3)
            {
                // Reset here so the next tournament reward starts counting from zero.
                pack_count = 0;
                MainMenyManager.instance.BackToDraftFromRecievePacks();
                // Range(1, 3) with ints gives a delay of 1 or 2 seconds.
                StartCoroutine(Admob.instance.ShowInterstitial(UnityEngine.Random.Range(1, 3)));
            }
        }
        else
        {
            for (int i = 0; i < pack_objects.Count; i++)
            {
                if (pack_objects[i].name.Equals(p.pack_id))
                {
                    pack_objects[i].SetActive(false);
                }
                else
                {
                    pack_objects[i].SetActive(true);
                }
            }
            pack_grid.enabled = true;
            // Shop packs always return to the shop after one opening.
            MainMenyManager.instance.OpenShopFromPackPage();
        }

        finishButton.SetActive(false);
        // Saved again after routing, on top of the save in ShowPack.
        SaveLoadCards.instance.Save();
    }

    /// <summary>
    /// Creates one openable shop pack on pack_grid. func_name must name a method of this component
    /// taking (GameObject, Pack), since the delegate's two parameters are filled for that
    /// signature. arivedFromShop true keeps it out of pack_count and sends NextPack back to the
    /// shop.
    /// </summary>
    public void GetPack_Shop(string sprite_name, string func_name)
    {
        Pack tmp = new Pack();
        tmp.pack_id = Manager.instance.generateID();
        tmp.arivedFromShop = true;
        GameObject gameObject = NGUITools.AddChild(pack_grid.gameObject, pack_object);
        gameObject.GetComponent<UISprite>().spriteName = sprite_name;
        gameObject.name = tmp.pack_id;
        NGUITools.SetActive(gameObject, true);

        // The Legend opener and the two limited Scream names get their own tint; every other pack
        // keeps the sprite's colour.
        if (func_name.Equals("OpenLegendRegular"))
        {
            gameObject.GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("C235FF");
        }
        else if (func_name.Equals("OpenLimitedScreamDevero") || func_name.Equals("OpenLimitedScream"))
        {
            gameObject.GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("F29B00");
        }

        EventDelegate tmp_del = new EventDelegate(this, func_name);
        tmp_del.parameters[0].value = gameObject;
        tmp_del.parameters[1].value = tmp;
        EventDelegate.Set(gameObject.GetComponent<UIEventTrigger>().onClick, tmp_del);
    }

    /// <summary>
    /// Builds one shop offer from pack_item, reading children by index: child 0 is the pack sprite,
    /// and under child 1 come the name label, a holder for the description, the coin button with
    /// its price label as its child 1, and the video button.
    /// </summary>
    public void Create_Pack_Visual(Transform parent, string pack_id_func, string name, string description, int cost_gold, int cost_points, string sprite_name)
    {
        GameObject g = NGUITools.AddChild(parent.gameObject, pack_item);
        g.name = name;

        g.transform.GetChild(0).GetComponent<UISprite>().spriteName = sprite_name;
        g.transform.transform.GetChild(1).GetChild(0).GetComponent<UILabel>().text = name;
        g.transform.transform.GetChild(1).GetChild(1).transform.GetChild(0).GetComponent<UILabel>().text = description;
        // D0 prints the whole number with no padding or separators, so 100000 shows as 100000.
        g.transform.transform.GetChild(1).GetChild(2).transform.GetChild(1).GetComponent<UILabel>().text = "" + cost_gold.ToString("D0");
        g.transform.transform.GetChild(1).GetChild(3).transform.GetChild(0).GetComponent<UILabel>().text = "Video?";
        // The video button takes the offer's display name.
        g.transform.transform.GetChild(1).GetChild(3).name = name;

        NGUITools.SetActive(g, true);
        // The regular grid is re-enabled here even when parent belongs to another grid.
        pack_shop_grid_regular.enabled = true;

        if (pack_id_func.Equals("OpenLegendRegular"))
        {
            g.transform.GetChild(0).GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("C235FF");
        }
        else if (pack_id_func.Equals("OpenLimitedScreamDevero") || pack_id_func.Equals("OpenLimitedScream"))
        {
            g.transform.GetChild(0).GetComponent<UISprite>().color = HelperUnityEngine.instance.HexToColor("F29B00");
        }
        
        // Coin button: points false sends SpendThisPack down the coin path with cost_gold as the
        // price.
        EventDelegate tmp_del = new EventDelegate(this, "SpendThisPack");
        tmp_del.parameters[0].value = cost_gold;
        tmp_del.parameters[1].value = false;
        tmp_del.parameters[2].value = sprite_name;
        tmp_del.parameters[3].value = pack_id_func;
        tmp_del.parameters[4].value = g.transform.transform.GetChild(1).GetChild(2).gameObject;
        EventDelegate.Set(g.transform.transform.GetChild(1).GetChild(2).GetComponent<UIEventTrigger>().onClick, tmp_del);



        // Video button: points true sends SpendThisPack down the rewarded-video path.
        EventDelegate tmp_del2 = new EventDelegate(this, "SpendThisPack");
        tmp_del2.parameters[0].value = cost_points;
        tmp_del2.parameters[1].value = true;
        tmp_del2.parameters[2].value = sprite_name;
        tmp_del2.parameters[3].value = pack_id_func;
        tmp_del2.parameters[4].value = g.transform.transform.GetChild(1).GetChild(3).gameObject;
        EventDelegate.Set(g.transform.transform.GetChild(1).GetChild(3).GetComponent<UIEventTrigger>().onClick, tmp_del2);
    }


    /// <summary>
    /// Handles both buttons of a shop offer. The video path asks for confirmation and starts a
    /// rewarded video. The coin path checks the balance when the button is pressed, and after OK
    /// opens the packs page, creates the pack, then takes the coins and saves.
    /// </summary>
    void SpendThisPack(int val, bool points, string sprite_name, string pac_func, GameObject b)
    {

        if (points)
        {

            // Only the second callback does anything: it starts the video for this offer.
            AndroidNativePopups.OpenAlertDialog(string.Empty, "Watch a video to open this pack?", "Cancel", "OK", () => {
            }, () => {
                ShowRewardedVideo(sprite_name, pac_func, b);
            });
        }
        else
        {
            // The balance is compared at button press; 15000 gold can buy the 10000 offer but gets
            // the Not enough coins pop-up for the 20000 one.
            if (PlayerManager.instance.gold >= val)
            {
                AndroidNativePopups.OpenAlertDialog(string.Empty, "Spend " + val + " coins to open this pack?", "Cancel", "OK", () => {
                }, () => {

                        // The pack is created before the coins are taken; the deduction, save and
                        // HUD refresh follow in the same callback.
                        MainMenyManager.instance.OpenPacksPageFromShop();
                        GetPack_Shop(sprite_name, pac_func);
                    PlayerManager.instance.gold = PlayerManager.instance.gold - val;
                    PlayerManager.instance.Save();
                    UIManager.instance.UpdatePlayerHUD();

                });
            }
            else
            {
                OptionsManager.instance.PopUp(string.Empty, "Not enough coins");
            }
        }
    }

    /// <summary>
    /// The Unity Ads callback receives only the result, so the pack choice is kept in p_sprite_name and
    /// p_func. A later video started before this one finishes overwrites them.
    /// </summary>
    void ShowRewardedVideo(string sprite_name, string pac_func, GameObject b)
    {
        p_func = pac_func;
        p_sprite_name = sprite_name;
        // b is the video button that was pressed; its VideoTimer is told the video has started.
        b.GetComponent<VideoTimer>().Video_Started();
        var options = new UnityEngine.Advertisements.ShowOptions { resultCallback = HandleShowResult };
        UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
    }

    /// <summary>
    /// Only a finished video grants the pack, using the sprite and opener stored by
    /// ShowRewardedVideo; skipped or failed results create nothing.
    /// </summary>
    void HandleShowResult(UnityEngine.Advertisements.ShowResult result)
    {
        if (result == UnityEngine.Advertisements.ShowResult.Finished)
        {
            MainMenyManager.instance.OpenPacksPageFromShop();
            GetPack_Shop(p_sprite_name, p_func);
        }

    }

    /// <summary>
    /// Returns up to maxCount items in random order by giving each item a random double key and
    /// sorting by key. The seed is the millisecond part of the clock, 0 to 999. If two items draw
    /// the same key, the later one replaces the earlier in the dictionary. The ordering is
    /// deferred, so callers take ToList to fix the result.
    /// </summary>
    private static IEnumerable<SomeType> PickSomeInRandomOrder<SomeType>(IEnumerable<SomeType> someTypes, int maxCount)
    {
        System.Random rnd = new System.Random(DateTime.Now.Millisecond);
        Dictionary<double, SomeType> byRandomKey = new Dictionary<double, SomeType>();
        foreach (SomeType item in someTypes)
            byRandomKey[rnd.NextDouble()] = item;

        return (from KVP in byRandomKey.OrderBy(KVP => KVP.Key).Take(maxCount) select KVP.Value);
    }
}
