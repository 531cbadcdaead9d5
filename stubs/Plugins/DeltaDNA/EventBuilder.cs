// Stand-in for the DeltaDNA SDK's EventBuilder and ProductBuilder: ordered parameters, nested builders kept as dictionaries.
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace DeltaDNA
{
	public class EventBuilder
	{
		private Dictionary<string, object> m_params = new Dictionary<string, object>();

		public EventBuilder AddParam(string key, object value)
		{
			m_params[key] = value;
			return this;
		}

		public Dictionary<string, object> ToDictionary()
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> pair in m_params)
			{
				EventBuilder eventValue = pair.Value as EventBuilder;
				ProductBuilder productValue = pair.Value as ProductBuilder;
				result[pair.Key] = eventValue != null ? eventValue.ToDictionary() : productValue != null ? productValue.ToDictionary() : pair.Value;
			}
			return result;
		}

		// {key=value, ...} with nested dictionaries and lists written the same way.
		public static string Format(object value)
		{
			IDictionary dict = value as IDictionary;
			if (dict != null)
			{
				StringBuilder sb = new StringBuilder("{");
				foreach (DictionaryEntry entry in dict)
				{
					sb.Append(sb.Length > 1 ? ", " : "").Append(entry.Key).Append('=').Append(Format(entry.Value));
				}
				return sb.Append('}').ToString();
			}
			IList list = value as IList;
			if (list != null)
			{
				StringBuilder sb = new StringBuilder("[");
				foreach (object item in list)
				{
					sb.Append(sb.Length > 1 ? ", " : "").Append(Format(item));
				}
				return sb.Append(']').ToString();
			}
			return value == null ? "null" : value.ToString();
		}
	}

	public class ProductBuilder
	{
		private Dictionary<string, object> m_realCurrency;
		private List<object> m_virtualCurrencies = new List<object>();
		private List<object> m_items = new List<object>();

		public ProductBuilder AddRealCurrency(string currencyType, int currencyAmount)
		{
			m_realCurrency = new Dictionary<string, object>() {
				{ "realCurrencyType", currencyType },
				{ "realCurrencyAmount", currencyAmount },
			};
			return this;
		}

		public ProductBuilder AddVirtualCurrency(string currencyName, string currencyType, int currencyAmount)
		{
			m_virtualCurrencies.Add(new Dictionary<string, object>() {
				{ "virtualCurrency", new Dictionary<string, object>() {
					{ "virtualCurrencyName", currencyName },
					{ "virtualCurrencyType", currencyType },
					{ "virtualCurrencyAmount", currencyAmount },
				} },
			});
			return this;
		}

		public ProductBuilder AddItem(string itemName, string itemType, int itemAmount)
		{
			m_items.Add(new Dictionary<string, object>() {
				{ "item", new Dictionary<string, object>() {
					{ "itemName", itemName },
					{ "itemType", itemType },
					{ "itemAmount", itemAmount },
				} },
			});
			return this;
		}

		public Dictionary<string, object> ToDictionary()
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			if (m_realCurrency != null)
			{
				result["realCurrency"] = m_realCurrency;
			}
			if (m_virtualCurrencies.Count > 0)
			{
				result["virtualCurrencies"] = m_virtualCurrencies;
			}
			if (m_items.Count > 0)
			{
				result["items"] = m_items;
			}
			return result;
		}
	}
}
