using UnityEngine;

/*!
 * \brief 场景基类, 所有的场景都从这里派生.
 * 场景，Scene，一般一个场景一个逻辑，三维和UI整合；
 **/
public class HTScene  
{
	/// <summary>
	/// 场景名称
	/// AAAScene
	/// </summary>
	protected string name_;
	/// <summary>
	/// 主场景在切换时不用从Stream读到3D
	/// </summary>
	protected bool isLoadDirect_ = false;

	/*!
	 * \brief 初始化.
	 **/	
	public virtual void Init(){}

	/// <summary>
	/// isLoadDirect set to true skips reading the 3D content from a stream when switching scenes.
	/// </summary>
	public virtual void Init(string name, bool isLoadDirect)
	{
		name_ = name;
		isLoadDirect_ = isLoadDirect;
	}

	/// <summary>
	/// Defaults to loading from a stream.
	/// </summary>
	public virtual void Init(string name)
	{
		Init(name, false);
	}

	public virtual string GetName()
	{
		return name_;
	}


	/*!
	 * \brief 在预加载的时候调用.
	 **/	
	public virtual void OnPreLoad(){}

	/*!
	 * \brief 加载阶段结束调用
	 **/	
	// 后来的头参数，前面的没啥用的尾部参数
	public virtual void OnPostLoad(HTScene lastScene){}

	/*!
	 * \brief 卸载前
	 **/	
	public virtual void OnPreUnLoad(HTScene nextScene){}

	/*!
	 * \brief 卸载后
	 * 用于释放资源等
	 **/	
	public virtual void OnPostUnLoad(){}

	// 是否直接加载3D
	public virtual bool IsLoadDirect()
	{
		return isLoadDirect_;
	}

}
