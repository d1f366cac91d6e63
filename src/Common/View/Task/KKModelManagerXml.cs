/*
 * Loads XML records into a list and an id-keyed map, and gives each manager subclass a lazily made
 * singleton. LoadXml reads the file, builds one model per child element of the given name and
 * swaps both collections in at the end. KKConfigXml makes a class its own model, so its single
 * instance loads itself from each element.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class KKModelManagerXml<T, B> where T : IKKModelXml, new () where B : KKModelManagerXml<T, B> , new () {
	protected List<T> m_modelList;
	protected Dictionary<int, object> m_modelMap;
	
	/// <summary>
	/// One instance per concrete manager type B.
	/// </summary>
	private static B instance;

	protected abstract bool InitLoad();

	protected KKModelManagerXml(){
	}
	
	public bool LoadXml(string xmlFile, string itemName)
	{
		string xmlStr = KKFileUtils.ReadXmlFile(xmlFile);
		// An empty file returns false and leaves any earlier data in place.
		if (xmlStr.Length <= 0)
			return false;
		TBXML xml = new TBXML(xmlStr);
		TBXML.TBXMLElement root = xml.GetRootXMLElement();
		TBXML.TBXMLElement childElelemnt = xml.childElement(itemName, root);

		List<T> models = new List<T>();
		Dictionary<int, object> modelMaps = new Dictionary<int, object>();
		int index = 0;
		while (childElelemnt != null) {
			T model = LoadModel(xml, childElelemnt, index++);
			models.Add(model);
			// Dictionary.Add throws on a repeated id, ending the load before the fields are
			// replaced.
			modelMaps.Add(model.GetId(), model);
			childElelemnt = childElelemnt.nextSibling;
		}
		m_modelList = models;
		m_modelMap = modelMaps;
		return true;
	}
	
	protected virtual T LoadModel(TBXML xml, TBXML.TBXMLElement element, int index)
	{
		T model = new T();
		model.Load(xml, element);
		return model;
	}
	
	public virtual T Get(int id)
	{
		// Any exception, such as m_modelMap being null before a load, makes Get return default(T).
		try {
			if (m_modelMap.ContainsKey(id)) {
				return (T)m_modelMap[id];
			}
		} catch (Exception) {
		}
		return default(T);
	}
	
	public static B GetInstance()
	{
		// InitLoad runs once, on the first call; its result is ignored.
		if (instance == null) {
			instance = new B();
			instance.InitLoad();
		}
		return instance;
	}
}

public abstract class KKConfigXml<T> : KKModelManagerXml<T, T>, IKKModelXml where T : KKConfigXml<T>, new() {
	
	protected KKConfigXml() {
		
	}

	/// <summary>
	/// Each element reloads this one object, and since GetId is always 0, a second element repeats
	/// key 0 and Add throws.
	/// </summary>
	protected sealed override T LoadModel(TBXML xml, TBXML.TBXMLElement element, int index)
	{
		IKKModelXml model = this;
		model.Load(xml, element);
		return (T)model;
	}
	
	public abstract void Load(TBXML xml, TBXML.TBXMLElement element);

	
	public int GetId ()
	{
		return 0;
	}
}
