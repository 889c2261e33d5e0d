using UnityEngine;

/// <summary>
/// Key enums are looked up through ToString(), so the member names are the text keys. Renaming a
/// member changes its key even if the number stays the same. null_key = 0 marks an unset pair,
/// because 0 is the default for a serialized enum field.
/// </summary>
public enum LanguageBasicKey
{
    null_key = 0,
    service_agree_pre = 1,
    welcome_vip = 2,
    touch2log = 3,
    welcome_register = 4,
    exit_key = 5,
    buy_success = 6,
    buyNoResponse = 7,
    service_region = 8,
    buy_fail = 9,
    not_buy_pre = 10,
    player_show = 11,
    exchange_success = 12,
    exchange_fail = 13,
    exchange_info_wrong = 14,
    share_success = 15,
    share_fail = 16,
    check_network =17,
    retry_network = 18,
    resource_wrong = 19,
    login_other = 20,
    lable_exp = 21,
    lable_life = 22,
    label_until = 23,
    loading = 24,
    resource_error = 25,
    Budget = 26,
    send_achievement = 27,
    hint_account_series = 28,
    welcome_ios = 29,
    welcome_android = 30,
    login_activity = 31,
    Facebook_Share_content = 32,
    Facebook_Share_name = 33,
    twitter_fail_content = 34,
    twitter_fail_url = 35,
    no_apple = 36,
    no_android = 37,
    google_cancel = 38,
    facebook_cancel = 39,
    server_not_write = 40,
    server_no_remain = 41,
    success_credit = 42,
    err_info_exit = 43,
    err_info = 44,
    server_repair = 45,
    account_repeat_pre = 46,
    account_repeat_suf = 47,
    send_pre = 48,
    send_suf = 49,
    account_wrong = 50,
    cg_loading = 51,
    updates_wait = 52,
    intnt_error = 53,
    pop_window_shopupdate = 54,
    pop_window_exit1 = 55,
    pop_window_exit2 =56,
    pop_window_logout = 57,
    network_unstable = 58,
    login_wrong = 59,
    logging = 60,
    welcome_enter_iPad = 61,
    not_connect_server = 62,
    offline_pop = 63,
    server_error = 64,
    line = 65,
    enter_name = 66,
    NO_fox = 67,
    NO_nest = 68,
    RECALL_SUCCESS = 69,
    no_recall = 70,
    AP_NOT_ENOUGH = 71,
    ap_not_enough_remind = 72,
    get_credit_success = 73,
    feed_energy_success = 74,
};

public enum LanguageFriendSocialKey
{
    null_key = 0,
    attacked= 1,
    visitor_vip =2,
    no_give_pre=3,
    label_friend=4,
    label_name=5,
    label_rank=6,
    label_rank_title=7,
    label_add_suc=8,
    label_add_plea=9,
    label_add_self=10,
    label_add_toomany=11,
    label_add_already=12,
    lable_unknow_mistake=13,
    frriend_support_title_recall=14,
    frriend_support_title=15,
    change_suc=16,
    cleantitle_suc=17,
    choose_use=18,
    choose_no=19,
    label_add_nofind=20,
    Visit_reward_hint = 21,
    give_pre = 22,
    give_suf = 23,
    recall_help = 24,
    help_text = 25,
    flood_hint = 26,
    title_pass = 27,
    SendFriendGiveHelpText = 28,
    SendFriendGiveHelpTitle = 29,
    SendFriendInviteHelpText = 30,
    SendFriendInviteHelpTitle = 31,
    SendFriendRecallHelpText = 32,
    SendFriendRecallHelpTitle = 33,
    SendFriendAddHelpText = 34,
    SendFriendAddHelpTitle = 35,
    add_yourself = 36,
    soul_not_enough = 37,
    sell_suc = 38,
    sell_fail = 39,
    appoint_pre = 40,
    appoint_suf = 41,
    appoint_mes = 42,
    title_support = 43,
    give_title_suc = 44,
    title_suc = 45,
    lief_full_give = 46,
    lief_full_recall = 47,
    lief_add_return = 48,
    meeting_help = 49,
    enter_fail = 50,
    no_helper = 51,
    hint_energy_bank_share_pre = 52,
    hint_energy_bank_share_suf = 53,
    label_no_help = 54,
    label_unadd = 55,
    hint_friend_help_give_pre = 56,
    hint_after_collect_day = 57,
};

public enum LanguageMazeKey
{
    null_key = 0,
    floor_end = 1,
    selfend = 2,
    wrongend = 3,
    maketrouble = 4,
    highwall = 5,
    comeone = 6,
    treasurehunt = 7,
    blackman = 8,
    blackmannavi = 9,
    blacktalk1 = 10,
    blacktalk2 = 11,
    getnavitext = 12,
    getnavi_pre = 13,
    getnavi_suf = 14,
    getnavi_more = 15,
    gethelp_pre = 16,
    gethelp_suf = 17,
    gethelp_noface = 18,
    getcard = 19,
    getcard_add = 20,
    getcard_less = 21,
    getmap = 22,
    getmap_more = 23,
    delete_pre = 24,
    delete_suf = 25,
    hint_begin = 26,
    hint_eat = 27,
    hint_nomove = 28,
    enter_pre = 29,
    enter_suf = 30,
    no_enter = 31,
    height_error = 32,
    left_pre = 33,
    left_suf = 34,
    lable_back =35,
    label_feed_time = 36,
    label_jumpFloor = 37,
    wrong_end = 38,
    act_stop = 39,
    act_begin_remind = 40,
    next_reward = 41,
    enterpath_hp = 42,
    decrease_ap_hint = 43,
    reset_end = 44,
};

/// <summary>
/// Values here are implicit, so Medicine_n equals n. Inserting a member shifts every later number,
/// and Unity stores enum fields by number, so saved assets would point to other keys.
/// </summary>
public enum LanguagePropKey
{
    null_key = 0,
    Medicine_1,
    Medicine_2,
    Medicine_3,
    Medicine_4,
    Medicine_5,
    Medicine_6,
    Medicine_7,
    Medicine_8,
    Medicine_9,
    Medicine_10,
    Medicine_11,
    Medicine_12,
    Medicine_13,
    Medicine_14,
    Medicine_15,
    Medicine_16,
    Medicine_17,
    Medicine_18,
    Medicine_19,
    Medicine_20,
    Medicine_21,
    Medicine_22,
    Medicine_23,
    Medicine_24,
    Medicine_25,
    Medicine_26,
    Medicine_27,
    Medicine_28,
    Medicine_29,
    Medicine_30,
    Medicine_31,
    Medicine_32,
    Medicine_33,
    Medicine_34,
    Medicine_35,
    Medicine_36,
    Medicine_37,
    Medicine_38,
    Medicine_39,
    Medicine_40,
    Medicine_41,
    Medicine_42,
    Medicine_43,
    Medicine_44,
    Medicine_45,
    Medicine_46,
    Medicine_47,
    Medicine_48,
    Medicine_49,
    Medicine_50,
    Medicine_51,
    Medicine_52,
    Medicine_53,
    
};

public enum LanguageSlotKey
{
    null_key = 0,
    hall_none = 1,
    no_return_already = 2,
    return_draw_num = 3,
    return_lose_num = 4,
    return_win_num = 5,
    lable_return = 6,
    has_returned_num = 7,
    lable_win_num = 8,
    label_currentWing = 9,
    label_allWing = 10,
    win_no_grey = 11,
};

public enum LanguageSocietyKey
{
    null_key = 0,
    only_one = 1,
    no_enough_credit = 2,
    holeder_win = 3,
    challenge_pre = 4,
    challenge_suf = 5,
    leave_pre = 6,
    total_credit_pre = 7,
    total_credit_suf = 8,
    total_credit = 9,
    total_seal = 10,
    reset_confirm = 11,
    shop = 12,
    label_hide = 13,
    dis_speak = 14,
    label_yesterday = 15,
    label_today = 16,
    label_enemy = 17,
    label_time = 18,
    label_result = 19,
    label_score = 20,
    label_member = 21,
    label_notset = 22,
    confirm_search_warning = 23,
    label_SocietyManage = 24,
    text_Modify = 25,
    text_modify =26,
    label_TransferSociety = 27,
    label_CancelSociety = 28,
    label_ResponsePower = 29,
    label_text36 = 30,
    confirm_transfer = 31,
    transfer_failed = 32,
    transfer_helper = 33,
    transfer_notice = 34,
    label_transferTip = 35,
    shop_page_text = 36,
    shop_opend_text = 37,
    gm_no_attack_text = 38,
    tool_not_enough = 39,
    build_completed = 40,
    soul_not_enough = 41,
    self_point_desc_text = 42,
    bottom_point_desc_text = 43,
    credit_query = 44,
    role = 45,
    rank_notice = 46,
    quit_confirm = 47,
    MY_SEAL = 48,
    MY_SEAL2 = 49,
    MY_TOTAL_SEAL = 50,
    OUR_SOCIETY_IS = 51,
    SHOP_LEVEL = 52,
    SHOP_HELP = 53,
    SWIM = 54,
    throw_stone = 55,
    CLOSE_MEMORY_CARD_ON_FAILURE = 56,
    EXIT_RUNNING = 57,
    prompt = 58,
    quit_tip = 59,
    give_credit_prefix = 60,
    give_credit_suffix = 61,
    give_seal_prefix = 62,
    give_seal_suffix = 63,
    SEAL_APP1 = 64,
    SEAL_APP2 = 65,
    SEAL_CR1 = 66,
    SEAL_CR2 = 67,
    SEAL_DEC = 68,
    SEAL_HAS_RESET = 69,
    is_idling = 70,
    lease_pavilion = 71,
    close_pavilion = 72,
    cur_pavilion_text = 73,
    max_num_limit = 74,
    min_num_limit = 75,
    level_low_limit = 76,
    not_open = 77,
    has_dressed = 78,
    recall_success = 79,
    site_occupied = 80,
    pavilion_not_exist = 81,
    select_recieve_credit_building = 82,
    ClanBattle	= 83,
    CLAN_BATTLE_DESC1 = 84,
    CLAN_BATTLE_DESC2 = 85,
    CLAN_BATTLE_DESC3 = 86,
    FREE_UNIT = 87,
    no_such_seal = 88,
    BUTTON_LABEL_CLAIM = 89,
    BUTTON_LABEL_TOOLTIP = 90,
    not_support_pay_level = 91,
};

public enum LanguagePetKey
{
    null_key = 0,
    pet_ShopCaption = 1,
    pet_ShopDescription = 2,
    pet_Caption = 3,
    pet_shop = 4,
    pet_seal = 5,
    pet_quit = 6,
    pet_InscriptionCaption = 7,
    pet_InscriptionDescription = 8,
    pet_InscriptionButtonYes = 9,
    pet_InscriptionButtonNo = 10,
    pet_KeepEPDescription = 11,
    pet_KeepEPButtonKeepEP = 12,
    pet_InscriptionSuccess = 13,
    pet_InscriptionFailed = 14,
    pet_InscriptionMaxTitle = 15,
    pet_InscriptionMaxDescription = 16,
    pet_SelectSocialCaption = 17,
    pet_InscriptionRetryButton = 18,
    pet_SetStorageTitle = 19,
    pet_SetStorageDescription = 20,
    pet_GetStorageTitle = 21,
    pet_GetStorageDescription = 22,
    pet_unlock_status = 23,
    petbook_online_num = 24,
    pet_InscriptionTransmit =25,
    pet_HasPet = 26,
    pet_HasNoPet = 27,
    pet_VideoPlay = 28,
    pet_VideoTip = 29,
};

public enum LanguageTitlesKey
{
    null_key = 0,
    pet_ShopCaption = 1,
};
/// <summary>
/// Values are implicit and run from 1 in declaration order. Inserting a member renumbers every
/// member after it in serialized data.
/// </summary>
public enum LanguageGiftKey
{
    null_key = 0,
    text_caption,
    text_sub_caption,
    text_PassCaption,
    text_PassDescription,
    text_PassDescription2,
    text_no_life,
    text_no_life_desc,
    text_ten_animals,
};

/// <summary>
/// There is no value 0, so default(Language) matches no case in GetLangByType.
/// </summary>
public enum Language
{
    /// <summary>
    /// Maps each Language to a game code, a flag and a translation code. The game codes are what
    /// LanguageManager compares against in LanguagePngManager, and both English variants share the
    /// translation code "en".
    /// </summary>
    ZH = 1,             // Simplified Chinese
    TW = 2,             // Traditional Chinese
    R2_EN = 3,          // English
    GV_EN = 4,          // English
    RU = 5,             // Russian       
    TR = 6,             // Turkish
    FR = 7,             // French
    DE = 8,             // German
    TH = 9,             // Thai
    PT = 10,            // Portuguese
    ES = 11,
};

/// <summary>
/// Plain holder for one language's game code, enabled flag and translation code. The fields are
/// public and can still change after construction.
/// </summary>
public class LanguageType
{
    public string gameLang_;
    public bool   enable_;
    public string tranlateLang_;

    public LanguageType(string gameLang, bool enable, string tranlateLang)
    {
        gameLang_ = gameLang;
        enable_ = enable;
        tranlateLang_ = tranlateLang;
    }

    /// <summary>
    /// Returns null for any value without a case, such as 0 or a cast integer, so callers must
    /// check for null.
    /// </summary>
    public static LanguageType GetLangByType(Language type)
    {
        LanguageType langType = null;
        switch(type)
        {
            case Language.ZH:
                langType = new LanguageType("zh", true, "zh-CN");
                break;
            case Language.TW:
                langType = new LanguageType("tw", true, "zh-TW");
                break;
            case Language.R2_EN:
                langType = new LanguageType("r2_en", true, "en");
                break;
            case Language.GV_EN:
                // GV_EN and TH are built with enable_ false. Only the flag tells them apart from
                // enabled languages.
                langType = new LanguageType("gv_en", false, "en");
                break;
            case Language.RU:
                langType = new LanguageType("ru", true, "ru");
                break;
            case Language.TR:
                langType = new LanguageType("tr", true, "tr");
                break;
            case Language.FR:
                langType = new LanguageType("fr", true, "fr");
                break;
            case Language.DE:
                langType = new LanguageType("de", true, "de");
                break;
            case Language.TH:
                langType = new LanguageType("th", false, "th");
                break;
            case Language.PT:
                langType = new LanguageType("pt", true, "pt");
                break;
            case Language.ES:
                langType = new LanguageType("es", true, "es");
                break;
        }
        return langType;
    }

    public string GetGameLang()
    {
        return gameLang_;
    }

    public string GetTranlateLang()
    {
        return tranlateLang_;
    }

    public bool GetEnable()
    {
        return enable_;
    }
}

/// <summary>
/// Each TextPair subclass only supplies which enum its key comes from. CheckNull reports an unset
/// key, and GetKeyStr turns the member name into the key string.
/// </summary>
[System.Serializable]
public class LanguageBasicTextPair : LanguageTextPair
{
    public LanguageBasicKey basicKey;

    protected override bool CheckNull()
    {
        if( basicKey == LanguageBasicKey.null_key)
        {
            return true;
        }
        return false;
    }

    public override string GetKeyStr()
    {
        return basicKey.ToString();
    }
}
[System.Serializable]
public class LanguageFriendSocialTextPair : LanguageTextPair
{
    public LanguageFriendSocialKey friendSocialKey;

    protected override bool CheckNull()
    {
        if (friendSocialKey == LanguageFriendSocialKey.null_key)
        {
            return true;
        }
        return false;
    }

    public override string GetKeyStr()
    {
        return friendSocialKey.ToString();
    }
}
[System.Serializable]
public class LanguageMazeTextPair : LanguageTextPair
{
    public LanguageMazeKey mazeKey;

    protected override bool CheckNull()
    {
        if (mazeKey == LanguageMazeKey.null_key)
        {
            return true;
        }
        return false;
    }

    public override string GetKeyStr()
    {
        return mazeKey.ToString();
    }
}
[System.Serializable]
public class LanguageSlotTextPair : LanguageTextPair
{
    public LanguageSlotKey slotKey;

    protected override bool CheckNull()
    {
        if (slotKey == LanguageSlotKey.null_key)
        {
            return true;
        }
        return false;
    }

    public override string GetKeyStr()
    {
        return slotKey.ToString();
    }
}
[System.Serializable]
public class LanguageSocietyTextPair : LanguageTextPair
{
    public LanguageSocietyKey societyKey;

    protected override bool CheckNull()
    {
        if (societyKey == LanguageSocietyKey.null_key)
        {
            return true;
        }
        return false;
    }

    public override string GetKeyStr()
    {
        return societyKey.ToString();
    }
}

[System.Serializable]
public class LanguagePetTextPair : LanguageTextPair
{
    public LanguagePetKey petKey;

    protected override bool CheckNull()
    {
        if (petKey == LanguagePetKey.null_key)
        {
            return true;
        }
        return false;
    }

    public override string GetKeyStr()
    {
        return petKey.ToString();
    }
}

[System.Serializable]
public class LanguageTitlesTextPair : LanguageTextPair
{
    /// <summary>
    /// This field is named societyKey but holds a LanguageTitlesKey. Its name is what Unity uses to
    /// serialize it, so renaming it would drop values already saved in assets.
    /// </summary>
    public LanguageTitlesKey societyKey;

    protected override bool CheckNull()
    {
        if (societyKey == LanguageTitlesKey.null_key)
        {
            return true;
        }
        return false;
    }

    public override string GetKeyStr()
    {
        return societyKey.ToString();
    }
}


[System.Serializable]
public class LanguagePropTextPair : LanguageTextPair
{
    public LanguagePropKey propKey;

    protected override bool CheckNull()
    {
        if (propKey == LanguagePropKey.null_key)
        {
            return true;
        }
        return false;
    }

    public override string GetKeyStr()
    {
        return propKey.ToString();
    }
}

[System.Serializable]
public class LanguageGiftTextPair : LanguageTextPair
{
    public LanguageGiftKey giftKey;

    protected override bool CheckNull()
    {
        if (giftKey == LanguageGiftKey.null_key)
        {
            return true;
        }
        return false;
    }

    public override string GetKeyStr()
    {
        return giftKey.ToString();
    }
}
