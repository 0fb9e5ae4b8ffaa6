using System;
using System.Collections;
using System.Windows.Forms;

using com.prirevia.mobile.common;
using com.prirevia.mobile.prompts;
using com.prirevia.mobile.task;
using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.winmo.ui
{
	/// <summary>
	/// Fills the prompt's page with a search box and the values found. The search runs on a pool
	/// thread through the server and replaces the prompt's options; the list is refilled on the UI
	/// thread. Selected holds the use values of the checked rows, or of the highlighted row when the
	/// prompt takes one value.
	/// </summary>
	public class SearchAndSelectForm
	{
		private static Type CLASS = typeof(SearchAndSelectForm);

		private ControlForm parent;
		private Prompts p;
		private MobileServiceProxy mobileService;
		private PSearchAndSelect item;
		private TextBox searchField;
		private BaseListView list;
		private ArrayList useValues = new ArrayList();
		private CancellableTaskMonitor cancellableTaskMonitor;

		public virtual ArrayList Selected
		{
			get
			{
				ArrayList selected = new ArrayList();
				foreach (ListViewItem row in list.Items)
				{
					if (item.MultiSelect ? row.Checked : row.Selected)
					{
						selected.Add(useValues[row.Index]);
					}
				}
				return selected;
			}
		}

		public SearchAndSelectForm(ControlForm parent, Prompts prompts, MobileServiceProxy serverManager, IResourceManager rm, ThreadPool tp, PSearchAndSelect item)
		{
			this.parent = parent;
			this.p = prompts;
			this.mobileService = serverManager;
			this.item = item;

			MenuItem search = new MenuItem();
			search.Text = rm.loadString("SEARCH_SEARCH");
			search.Click += new EventHandler(this.OnClickSearch);
			parent.Menu.MenuItems.Add(search);

			Label t = new Label();
			t.Text = rm.loadString("PROMPTS_CONTAINING");
			parent.Add(t);

			searchField = new TextBox();
			searchField.Text = item.SearchValue;
			parent.Add(searchField);

			Label choices = new Label();
			choices.Text = rm.loadString("PROMPTS_CHOICES");
			parent.Add(choices);

			list = new BaseListView(parent.Width, item.MultiSelect);
			list.Height = parent.Height / 2;
			parent.Add(list);
			fill();
		}

		/// <summary>
		/// Shows the prompt's options; those among the prompt's defaults start checked.
		/// </summary>
		private void fill()
		{
			ArrayList displayValues = new ArrayList();
			useValues.Clear();
			IEnumerator keys = item.Options is CMLinkedHashtable ? ((CMLinkedHashtable) item.Options).keys() : item.Options.Keys.GetEnumerator();
			while (keys.MoveNext())
			{
				displayValues.Add(keys.Current);
				useValues.Add(item.Options[keys.Current]);
			}
			list.updateItems(displayValues);

			Hashtable checkedValues = new Hashtable();
			if (item.Defaults != null)
			{
				foreach (DictionaryEntry entry in item.Defaults)
				{
					checkedValues[entry.Key] = entry.Key;
				}
			}
			list.checkItems(displayValues, checkedValues);
		}

		private delegate void VoidVoidDelegate();

		private void OnClickSearch(Object sender, EventArgs args)
		{
			if (cancellableTaskMonitor != null)
			{
				cancellableTaskMonitor.cancel();
			}
			CancellableTaskMonitor monitor = new CancellableTaskMonitor();
			cancellableTaskMonitor = monitor;
			string value = searchField.Text;
			System.Threading.ThreadPool.QueueUserWorkItem(
				new System.Threading.WaitCallback(
				delegate(object state)
				{
					try
					{
						mobileService.searchAndSelectPrompt(item, p, value, monitor);
						if (!monitor.Cancelled)
						{
							parent.BeginInvoke(new VoidVoidDelegate(fill));
						}
					}
					catch (Exception e)
					{
						VM.log(CLASS, VM.ERROR, e);
					}
				}
			));
		}
	}
}
