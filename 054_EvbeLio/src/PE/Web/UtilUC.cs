using System;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;

namespace EvbeLio.PE.Web
{
    /// <summary>
    /// Helpers that bind LsSel lists to list controls and turn default values into empty text.
    /// </summary>
    public static class UtilUC
    {
        /// <summary>
        /// Cargar un DropDownList.
        /// </summary>
        /// <param name="ddl">DropDownList.</param>
        /// <param name="lsSel">Lista de selección.</param>
        public static void CargarLista(DropDownList ddl, LsSel lsSel)
        {
            ddl.DataSource = lsSel.DataSource;
            ddl.DataTextField = lsSel.DataTextField;
            ddl.DataValueField = lsSel.DataValueField;
            ddl.DataBind();
        }

        /// <summary>
        /// Cargar un ListBox.
        /// </summary>
        /// <param name="lst">ListBox.</param>
        /// <param name="lsSel">Lista de selección.</param>
        public static void CargarLista(ListBox lst, LsSel lsSel)
        {
            lst.DataSource = lsSel.DataSource;
            lst.DataTextField = lsSel.DataTextField;
            lst.DataValueField = lsSel.DataValueField;
            lst.DataBind();
        }

        /// <summary>
        /// Cargar un RadioButtonList.
        /// </summary>
        /// <param name="rbl">RadioButtonList.</param>
        /// <param name="lsSel">Lista de selección.</param>
        public static void CargarLista(RadioButtonList rbl, LsSel lsSel)
        {
            rbl.DataSource = lsSel.DataSource;
            rbl.DataTextField = lsSel.DataTextField;
            rbl.DataValueField = lsSel.DataValueField;
            rbl.DataBind();
        }

        /// <summary>
        /// Cargar un CheckBoxList.
        /// </summary>
        /// <param name="ckl">CheckBoxList.</param>
        /// <param name="lsSel">Lista de selección.</param>
        public static void CargarLista(CheckBoxList ckl, LsSel lsSel)
        {
            ckl.DataSource = lsSel.DataSource;
            ckl.DataTextField = lsSel.DataTextField;
            ckl.DataValueField = lsSel.DataValueField;
            ckl.DataBind();
        }

        /// <summary>
        /// Mostrar campo decimal en un texto.
        /// </summary>
        /// <param name="valor">Valor.</param>
        public static string DecimalAText(decimal valor)
        {
            if (valor != 0) return valor.ToString();
            else return string.Empty;
        }

        /// <summary>
        /// Mostrar campo fecha en un texto.
        /// </summary>
        /// <param name="valor">Valor.</param>
        public static string FechaAText(DateTime valor)
        {
            if (valor != DateTime.MinValue) return valor.ToShortDateString();
            else return string.Empty;
        }

        /// <summary>
        /// Mostrar campo string en un texto.
        /// </summary>
        /// <param name="valor">Valor.</param>
        public static string StringAText(string valor)
        {
            if (valor != null) return valor.ToString();
            else return string.Empty;
        }
    }
}
