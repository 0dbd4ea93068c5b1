using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reusable copies of a template component; items are cloned beside the template as they are first
/// asked for.
/// </summary>
public class PoolGameObjects<T> where T : Component {

	T m_Template;
	List<T> m_Items = new List<T>();

	public PoolGameObjects(T template) {
		m_Template = template;
	}

	public List<T> items {
		get {
			return m_Items;
		}
	}

	public T getItem(int index) {
		while (m_Items.Count <= index) {
			T item = Object.Instantiate(m_Template);
			item.transform.SetParent(m_Template.transform.parent);
			m_Items.Add(item);
		}
		return m_Items[index];
	}

	public void hideAll() {
		for (int i = 0; i < m_Items.Count; i++) {
			m_Items[i].gameObject.SetActive(false);
		}
	}
}
