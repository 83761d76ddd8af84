/*
 * Helpers for Web Forms controls: binding a DropDownList or ListBox to a LsSel source, and
 * enabling or disabling input controls in bulk.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;

namespace EvbeLio.EO.Web
{
	public static class UtilUC
	{
		/// <summary>
		/// CargarDatos runs first so DataSource is filled. The text and value fields are set before
		/// DataBind because binding reads them.
		/// </summary>
		public static void CargarLista(DropDownList ddl, LsSel lsSel)
		{
			lsSel.CargarDatos();
			ddl.DataSource = lsSel.DataSource;
			ddl.DataTextField = lsSel.DataTextField;
			ddl.DataValueField = lsSel.DataValueField;
			ddl.DataBind();
		}

		public static void CargarLista(ListBox lst, LsSel lsSel)
		{
			lsSel.CargarDatos();
			lst.DataSource = lsSel.DataSource;
			lst.DataTextField = lsSel.DataTextField;
			lst.DataValueField = lsSel.DataValueField;
			lst.DataBind();
		}

		/// <summary>
		/// Matches exact types only, so subclasses such as RadioButton, which derives from
		/// CheckBox, are left unchanged. Panels are walked recursively; other containers are not.
		/// </summary>
		public static void HabilitarDeshabilitarControles(ControlCollection controls, bool habilitar)
		{
			foreach (object control in controls)
			{
				if (control.GetType().Equals(typeof(TextBox)))
				{
					((TextBox)control).Enabled = habilitar;
				}
				else if (control.GetType().Equals(typeof(DropDownList)))
				{
					((DropDownList)control).Enabled = habilitar;
				}
				else if (control.GetType().Equals(typeof(Button)))
				{
					((Button)control).Enabled = habilitar;
				}
				else if (control.GetType().Equals(typeof(CheckBox)))
				{
					((CheckBox)control).Enabled = habilitar;
				}
				else if (control.GetType().Equals(typeof(ListBox)))
				{
					((ListBox)control).Enabled = habilitar;
				}
				else if (control.GetType().Equals(typeof(Panel)))
				{
					HabilitarDeshabilitarControles(((Panel)control).Controls, habilitar);
				}
			}
		}
	}
}
