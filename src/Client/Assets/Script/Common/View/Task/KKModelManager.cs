/*
 * Lazily creates one manager per subclass and fills it with models read row by row, stopping when
 * a model's Load reports no row. KKConfig reuses the same pattern for single-row settings, where
 * the manager is its own model.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class KKModelManager<T, B> where T : IKKModel, new () where B : KKModelManager<T, B> , new () {
	protected List<T> m_modelList;
	protected Dictionary<int, object> m_modelMap;
	
	private static B instance;

	protected abstract bool InitLoad();

	protected KKModelManager(){
	}
	
	public virtual bool LoadData()
	{
		List<T> models = new List<T>();
		Dictionary<int, object> modelMaps = new Dictionary<int, object>();
		int index = 0;
		while (true) {
			bool ret = false;
			T model = LoadModel(index++, out ret);
			if (ret) {
				models.Add(model);
				// Dictionary.Add throws on a repeated GetId, which aborts the load before the new
				// list and map replace the old ones.
				modelMaps.Add(model.GetId(), model);
			} else {
				break;
			}
		}
		m_modelList = models;
		m_modelMap = modelMaps;
		return true;
	}
	
	protected virtual T LoadModel(int index, out bool ret)
	{
		T model = new T();
		ret = model.Load(index);
		return model;
	}
	
	public virtual T Get(int id)
	{
		// Any exception, such as a map not yet built, yields default(T) instead of propagating.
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
		if (instance == null) {
			instance = new B();
			instance.InitLoad();
		}
		return instance;
	}
}

public abstract class KKConfig<T> : KKModelManager<T, T>, IKKModel where T : KKConfig<T>, new() {

	protected KKConfig() {

	}

	public override bool LoadData ()
	{
		IKKModel model = this;
		return model.Load(0);
	}

	public abstract bool Load (int index);

	public int GetId ()
	{
		return 0;
	}
}
