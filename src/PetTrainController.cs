/*
 * Drives the pet training dialog. Create instantiates the panel, and Init reads the pet's current
 * star row and fills the labels. A refresh chain (method label, times label, cost label, cost
 * type) works out what one training batch costs and whether inventory cards pay for it. The arrow
 * handlers step through the configured methods and count options with wraparound, then rerun that
 * chain. OnTrain checks the remaining currency for the attributes in propMap_ and sends the
 * request. On success the counters update and the training animation opens, whose callback
 * refreshes the pet page and closes this dialog.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SystemDelegate;
using MiniJson;

/// <summary>
/// 培养界面控制器
/// </summary>
public class PetTrainController : UIComponent
{
	// 宠物培养页面资源目录
	private const string GUI_PATH = "GUI/Pet/PetTrainPanel";
	// 卡片数量格式
	private const string COST_NUM_FORMAT = "X {0}";
	// 培养方式标题
	public UILabel trainMethodText;
	// 培养方式
	public UILabel trainMethodValue;
	// 培养次数标题
	public UILabel trainTimesText;
	// 培养次数
	public UILabel trainTimesValue;
	// 培养花销标题
	public UILabel trainCostText;
	// 培养花销
	public UILabel trainCostValue;
	// 培养花销图标
	public Transform trainCostTrans;
	// 培养所用的卡片数量
	public UILabel trainCardNumTrans;
	// 培养花销卡片图标
	public Transform trainCardTrans;
	// 属性选择提示
	public UILabel titleSelectLabel;
	// 如果满足要求则不显示金币钻石消耗
	public GameObject cardObj;
	// 属性选择按钮列表
	public GameObject[] propSelectBtnObjs;
	// 属性文本列表
	public UILabel[] propLabels;
	// 属性是否选择的列表
	public GameObject[] propSelectObjs;
	// 即将训练按钮文本
	public UILabel trainBtnLabel;
	// 记录宠物培养方式的序列
	private int curTrainMethodIndex_;
	// 记录宠物培养次数的序列
	private int curTrainCountIndex_;
	// 玩家去培养宠物的方式类型
	private int petTrainMethodCount_;
	// 每次培养的花销
	private int trainCostPerTimes_;
	// 是否花费卡片培养
	private bool isCostCard_;
	// 当前的宠物培养方式
	private PetTrain petTrain_;
	// 记录培养过程中的宠物属性
	private MyPetInfo myPetInfo_;
	// 宠物星级属性
	private PetStarInfo petStarInfo_;
	// 培养所使用的类型
	private KnapsackType type_;
	// 记录当前宠物可以培养的属性名称
	private List<int> propAtts_ = new List<int>();
	// 记录所选择的培养属性的索引
	private Dictionary<int, int> propMap_ = new Dictionary<int, int>();
	
	public static PetTrainController Create(MyPetInfo myPetInfo)
	{
		// 生成培养宠物进行UI
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		// 设定其控制器
		PetTrainController control =  obj.GetComponent<PetTrainController>();
		control.Init(myPetInfo);
		return control;
	}

	public void Init(MyPetInfo myPetInfo)
	{
		myPetInfo_ = myPetInfo;
		petStarInfo_ = PetManager.GetInstance().GetPetStarInfo(myPetInfo_.GetPetID(), myPetInfo_.GetStar());
		trainMethodText.text = LanguageManager.GetInstance().GetText("dialog_training_method");
		trainTimesText.text = LanguageManager.GetInstance().GetText("dialog_training_times");
		trainCostText.text = LanguageManager.GetInstance().GetText("dialog_training_cost");
		titleSelectLabel.text = LanguageManager.GetInstance().GetText("dialog_title_select_attribute");
		trainBtnLabel.text = LanguageManager.GetInstance().GetText("dialog_training");
		// 得到总共的训练模式
		petTrainMethodCount_ = GlobalConfigManager.GetPetTrainCount();
		// 默认使用第一种训练方式
		petTrain_ = GlobalConfigManager.GetPetTrain(curTrainMethodIndex_);
		// curTrainMethodIndex_ and curTrainCountIndex_ start at 0, so the first method and its
		// first count option are shown first.
		ReFreshTrainMethodLabel();
		RefreshProp();
	}

	private void ReFreshTrainMethodLabel()
	{
		// type_ must be set here before the chain reaches RefreshCostType, which reads it. General
		// training uses normal training cards with the coin icon, and advanced training uses pet
		// food with the diamond icon.
		switch(petTrain_.GetTrainMethod())
		{
		case PetTrainMethod.GeneralTraining:
			trainMethodValue.text = LanguageManager.GetInstance().GetText("dialog_general_training");
			NGUIUtility.SetSprite("coin", trainCostTrans);
			type_ = KnapsackType.NormalPetTrainCard;
			break;
		case PetTrainMethod.AdvancedTraining:
			trainMethodValue.text = LanguageManager.GetInstance().GetText("dialog_advanced_training");
			NGUIUtility.SetSprite("diamond",trainCostTrans);
			type_ = KnapsackType.PetFood;
			break;
		}
		ReFreshTrainTimesLabel();
	}
	
	private void ReFreshTrainTimesLabel()
	{
		trainTimesValue.text = petTrain_.GetTrainCount(curTrainCountIndex_).ToString();
		ReFreshCostLabel();
	}
	
	private void ReFreshCostLabel()
	{
		// This is integer division of the batch cost by its count: 1000 for 10 trainings gives 100
		// each. The count is a divisor, so it must be nonzero.
		trainCostPerTimes_ = petTrain_.GetTrainCost(curTrainCountIndex_)/petTrain_.GetTrainCount(curTrainCountIndex_);
		RefreshCostType(type_);
	}
	// 重新显示花销,两种情况
	// 1,用钻石或者金币去消费
	// 2,用卡
	private void RefreshCostType(KnapsackType type)
	{

		// 如果当前背包没有这种类型的卡片就直接显示为花销金币或者钻石的数量
		if(!KnapsackManager.GetInstance().HasItem(type))
		{
            isCostCard_ = false;
			NGUITools.SetActive(cardObj, false);
			trainCostValue.text = petTrain_.GetTrainCost(curTrainCountIndex_).ToString();
		}

		// There are three outcomes. With no cards, the full currency cost is shown. With enough
		// cards for the whole batch, isCostCard_ is set and the card count needed is shown. With
		// fewer cards, the cards held and the currency still owed are shown.
		if(KnapsackManager.GetInstance().GetItemNum(type) >= petTrain_.GetTrainCount(curTrainCountIndex_))
		{
            isCostCard_ = true;
			NGUITools.SetActive(cardObj, false);
			NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(type), trainCostTrans);
			trainCostValue.text = petTrain_.GetTrainCount(curTrainCountIndex_).ToString();
		}
		// 如果当前背包有这种类型的物品就直接显示为卡片数量
		else if(KnapsackManager.GetInstance().HasItem(type))
		{
            isCostCard_ = false;
            NGUITools.SetActive(cardObj, true);
			NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(type), trainCardTrans);
			trainCardNumTrans.text = KnapsackManager.GetInstance().GetItemNum(type).ToString();
			// Each card covers one training: a cost of 1000 for 10 trainings with 3 cards gives
			// 1000 - 100*3 = 700.
			int num_ = petTrain_.GetTrainCost(curTrainCountIndex_) - trainCostPerTimes_ * KnapsackManager.GetInstance().GetItemNum(type);
			trainCostValue.text = num_.ToString();
		}
	}

	private void RefreshProp()
	{
		for(int i = 0; i < propSelectBtnObjs.Length; i++)
		{
			// Every button is hidden first, so only those for attributes in the star row reappear.
			NGUITools.SetActive(propSelectBtnObjs[i].gameObject, false);
		}
		int index = 0;
		foreach(var item in petStarInfo_.GetPropDictionay())
		{
			NGUITools.SetActive(propSelectBtnObjs[index].gameObject, true);
			NGUITools.SetActive(propSelectObjs[index].gameObject, false);
			propLabels[index].text = GlobalConfig.GetPetPropByType((int)item.Key);
			// Positions in propAtts_ match button positions, which OnSelectProps relies on; there
			// must be at least as many buttons as attributes.
			propAtts_.Add((int)item.Key);
			index++;
		}
	}

	public void OnPreMethod()
	{
		curTrainMethodIndex_--;
		// The count index resets because the new method's count list may be shorter.
		curTrainCountIndex_ = 0;
		if(curTrainMethodIndex_ < 0)
		{
			// Stepping back past the first method wraps around to the last one.
			curTrainMethodIndex_ = petTrainMethodCount_ - 1;
		}
		petTrain_ = GlobalConfigManager.GetPetTrain(curTrainMethodIndex_);
		ReFreshTrainMethodLabel();
	}
	
	public void OnNextMethod()
	{
		curTrainMethodIndex_++;
		curTrainCountIndex_ = 0;
		if(curTrainMethodIndex_ > petTrainMethodCount_ - 1)
		{
			curTrainMethodIndex_ = 0;
		}
		petTrain_ = GlobalConfigManager.GetPetTrain(curTrainMethodIndex_);
		ReFreshTrainMethodLabel();
	}
	
	public void OnPreTimes()
	{
		curTrainCountIndex_--;
		if(curTrainCountIndex_ < 0)
		{
			curTrainCountIndex_ = petTrain_.GetTrainCounts().Count - 1;
		}
		// The whole chain reruns, not just the times label, so the cost and card state follow the
		// new count.
		ReFreshTrainMethodLabel();
	}
	
	public void OnNextTimes()
	{
		curTrainCountIndex_++;
		if(curTrainCountIndex_ > petTrain_.GetTrainCounts().Count - 1)
		{
			curTrainCountIndex_ = 0;
		}
		ReFreshTrainMethodLabel();
	}

	// 显示花销信息的tips
	public void GetCostKnapsackDesc(GameObject target)
	{
		string desc_ =string.Empty;
		int fontSize_ = 14;
		// 卡片类型
		if(isCostCard_)
		{
			desc_ = KnapsackManager.GetInstance().GetItemDesc(type_);
			LightTipController.Create(desc_, fontSize_, target.transform.position);
			return;
		}
		// 钻石或者金币类型
		switch(petTrain_.GetTrainMethod())
		{
		case PetTrainMethod.GeneralTraining:
			desc_ = KnapsackManager.GetInstance().GetItemDesc(KnapsackType.Coin);
			LightTipController.Create(desc_, fontSize_, target.transform.position);
			break;
		case PetTrainMethod.AdvancedTraining:
			desc_ = KnapsackManager.GetInstance().GetItemDesc(KnapsackType.Money);
			LightTipController.Create(desc_, fontSize_, target.transform.position);
			break;
		}
	}

	// 显示卡片信息的tips
	public void GetCardKnapsackDesc(GameObject target)
	{
		int fontSize_ = 14;
		string desc_ = KnapsackManager.GetInstance().GetItemDesc(type_);
		LightTipController.Create(desc_, fontSize_, target.transform.position);
	}

	// 选择训练的属性
	public void OnSelectProps(GameObject target)
	{
		for(int i = 0; i < propSelectBtnObjs.Length; i++)
		{
			if(target == propSelectBtnObjs[i])
			{
				// The check mark's current state decides the action. If it is checked, the button
				// index is removed from propMap_; if unchecked, its attribute is added. The mark
				// then flips.
				if(propSelectObjs[i].activeSelf)
				{
					if(propMap_.ContainsKey(i))
					{
						propMap_.Remove(i);
					}
				}
				else
				{
					if(!propMap_.ContainsKey(i))
					{
						propMap_.Add(i, propAtts_[i]);
					}
					else
					{
						propMap_[i] = propAtts_[i];
					}
				}
				NGUITools.SetActive(propSelectObjs[i].gameObject, !propSelectObjs[i].activeSelf);
			}
		}
	}

	// 发送训练的协议
	public void OnTrain()
	{
		// At least one attribute must be chosen before any cost is checked or any request is sent.
		if(propMap_.Count <= 0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_pet_select_at_lest_one_train"));
			return;
		}

		// The coin or diamond balance is checked against the cost left after the cards held.
		int trainCost = petTrain_.GetTrainCost(curTrainCountIndex_);
		if(isCostCard_)
		{
			// The cards cover the whole batch, so no currency is required.
			trainCost = 0;
		}
		else if(KnapsackManager.GetInstance().HasItem(type_))
		{
			trainCost -= trainCostPerTimes_ * KnapsackManager.GetInstance().GetItemNum(type_);
		}

		switch(petTrain_.GetTrainMethod())
		{
		case PetTrainMethod.GeneralTraining:
			if(!PlayerInfo.GetInstance().IsCoinEnough(trainCost))
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
				return;
			}
			break;
		case PetTrainMethod.AdvancedTraining:
			if(!PlayerInfo.GetInstance().IsMoneyEnough(trainCost))
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
				return;
			}
			break;
		}

		SocketNetCommand socket = new SocketNetCommand(this, NetProtocol.ON_AUTO_TRAIN_PET, OnTrainSuccess);
		JsonValue array = JsonValue.Array();
		foreach(var item in propMap_)
		{
			// The conditions array holds the selected attribute ids, in propMap_ enumeration
			// order.
			array.Add(item.Value);
		}
		// Methods are sent 1-based, so index 0 goes out as trainType 1.
		socket.AddField("trainType", (curTrainMethodIndex_+1));
		socket.AddField("id",myPetInfo_.GetID());
		socket.AddField("conditions",array);
		socket.AddField("times", petTrain_.GetTrainCount(curTrainCountIndex_));
		SocketManager.GetInstance().Send(socket);
	}
	
	// 培养成功，开始进行培养表演
	private void OnTrainSuccess(JsonValue jsonData)
	{
		{
            // Currency is updated from the response before the counters and the animation.
            NetUtility.ProcessCurrency(jsonData, true);

			SolveTrainCount();
			PetOnTrainingController control = PetOnTrainingController.Create(jsonData, myPetInfo_);
			// The animation controller receives OnClose as its callback.
			control.SetCallBack(OnClose);
        }
	}
	// 更新本次操作中的训练数
	public void SolveTrainCount()
	{
		int train_count = petTrain_.GetTrainCount(curTrainCountIndex_);

		// A card-paid batch adds to the counter for its card type. Otherwise the coin or diamond
		// counter for the method rises by the batch count.
		if(isCostCard_)
		{
			if(type_ == KnapsackType.NormalPetTrainCard)
            {
                myPetInfo_.AddNormalCardTrainCount(train_count);
            }
            else if(type_ == KnapsackType.PetFood)
			{
				myPetInfo_.AddAdvancedCardTrainCount(train_count);
			}
			else
			{
				BJDebug.LogWarning("unknown type we trained");
			}

			return;
		}

		PetTrainMethod method_ = petTrain_.GetTrainMethod();
		if(method_ == PetTrainMethod.GeneralTraining)
		{
            myPetInfo_.AddCoinTrainCount(train_count);
		}
		else if(method_ == PetTrainMethod.AdvancedTraining)
		{
            myPetInfo_.AddMoneyTrainCount(train_count);
        }
		else
		{
			BJDebug.LogWarning("unknown type we trained");
		}
	}

	public void OnClose()
	{
		// The broadcast lets pages listening on PET_PAGE_REFRESH reload before this dialog ends.
		EventNotificationCenter.GetInstance().Broadcast("PET_PAGE_REFRESH");
		End();
	}
}
