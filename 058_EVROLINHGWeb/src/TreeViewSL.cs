/*
 * TreeNodeSL is a tree node that renders up to three icon links (insert, update, delete) ahead of
 * its text. Each link runs a JavaScript snippet given at construction, and the node keeps those
 * snippets in view state across postbacks. TreeViewSL creates TreeNodeSL nodes and makes postback
 * references of the form "Comando…|code" through ComandoJS. On postback it turns such arguments
 * into its Comando event with a ComandoNodoEventArgs, and every other argument goes to the base
 * TreeView.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Permissions;

namespace EVROLIN.HG.Web
{
    public class TreeNodeSL : TreeNode
    {
        /// <summary>
        /// A null or empty snippet means no icon link is drawn for that action.
        /// </summary>
        string sInsertarJS = string.Empty;
        string sActualizarJS = string.Empty;
        string sEliminarJS = string.Empty;

        /// <summary>
        /// CreateNode uses this constructor when the tree recreates its nodes; the snippets then
        /// arrive through LoadViewState.
        /// </summary>
        public TreeNodeSL() { }
        public TreeNodeSL(string Value, string Text, string InsertarJS, string ActualizarJS, string EliminarJS)
        {
            sInsertarJS = InsertarJS;
            sActualizarJS = ActualizarJS;
            sEliminarJS = EliminarJS;
            this.Text = Text;
            this.Value = Value;
            this.SelectAction = TreeNodeSelectAction.Select;

        }

        /// <summary>
        /// Each icon is an a element wrapping an empty i element with icon classes. An attribute
        /// must be added before RenderBeginTag to land on that tag, so the href is added before the
        /// a and the class before the i. All the links are written before the base pre-text.
        /// </summary>
        protected override void RenderPreText(HtmlTextWriter writer)
        {
            bool bInsertar = false;
            bool bActualizar = false;
            bool bEliminar = false;

            if (sInsertarJS != null && sInsertarJS != string.Empty)
            {
                bInsertar = true;
            }
            if (sActualizarJS != null && sActualizarJS != string.Empty)
            {
                bActualizar = true;
            }
            if (sEliminarJS != null && sEliminarJS != string.Empty)
            {
                bEliminar = true;
            }

            if (bInsertar)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Href, "javascript:" + sInsertarJS);
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                writer.AddAttribute("class", "far fa-plus-square pr-1 pl-1 text-primary");
                writer.AddAttribute("Alt", "Insertar");
                writer.RenderBeginTag(HtmlTextWriterTag.I);
                writer.RenderEndTag();
                writer.RenderEndTag();
            }
            if (bActualizar)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Href, "javascript:" + sActualizarJS);
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                writer.AddAttribute("class", "fas fa-sync-alt pr-1 pl-1 text-dark");
                writer.AddAttribute("Alt", "Actualizar");
                writer.RenderBeginTag(HtmlTextWriterTag.I);
                writer.RenderEndTag();
                writer.RenderEndTag();
            }
            if (bEliminar)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Href, "javascript:" + sEliminarJS);
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                writer.AddAttribute("class", "far fa-trash-alt pr-1 pl-1 text-danger");
                writer.AddAttribute("Alt", "Eliminar");
                writer.RenderBeginTag(HtmlTextWriterTag.I);
                writer.RenderEndTag();
                writer.RenderEndTag();
            }
            base.RenderPreText(writer);
        }

        /// <summary>
        /// Slot 0 holds the base state, and slots 1 to 3 hold the insert, update and delete
        /// snippets. LoadViewState reads the same slots.
        /// </summary>
        protected override object SaveViewState()
        {
            object[] aNewState = new object[4];

            aNewState[0] = base.SaveViewState();
            aNewState[1] = sInsertarJS;
            aNewState[2] = sActualizarJS;
            aNewState[3] = sEliminarJS;

            return (aNewState);
        }

        /// <summary>
        /// With null state nothing is restored, and the snippets keep their empty defaults.
        /// </summary>
        protected override void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                object[] savedStates = ((object[])savedState);

                sInsertarJS = (String)savedStates[1];
                sActualizarJS = (String)savedStates[2];
                sEliminarJS = (String)savedStates[3];
                base.LoadViewState(savedStates[0]);


            }
        }
    }

    public class ComandoNodoEventArgs : EventArgs
    {
        private readonly string _Comando;
        private readonly string _Nodo;

        public ComandoNodoEventArgs(string Comando,string Nodo)
        {
            this._Comando = Comando;
            this._Nodo = Nodo;
        }

        public string Comando
        {
            get { return _Comando; }
        }
        public string Nodo
        {
            get { return _Nodo; }
        }
    }

    public class TreeViewSL : TreeView
    {
        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="TreeViewSL"/>.
        /// </summary>
        public TreeViewSL()
        {

        }

        protected override TreeNode CreateNode()
        {
            return new TreeNodeSL();
        }

        /// <summary>
        /// The "Comando" prefix is required so that RaisePostBackEvent sends the argument to the
        /// Comando event instead of the base tree. Example: ComandoJS("ComandoEliminar", "12")
        /// posts "ComandoEliminar|12", which arrives as Comando "ComandoEliminar" and Nodo "12".
        /// </summary>
        public string ComandoJS(string Comando, string CodNodo)
        {
            if (!Comando.StartsWith("Comando")) throw new System.ApplicationException("Comando debe iniciar con la palabra Comando");

            return Page.ClientScript.GetPostBackEventReference(this, Comando + "|" + CodNodo  );
        }

        public event EventHandler<ComandoNodoEventArgs> Comando;

        /// <summary>
        /// With no handlers attached, the command is dropped.
        /// </summary>
        protected virtual void OnComando(ComandoNodoEventArgs e)
        {
            if (Comando != null)
            {
                Comando(this, e);
            }
        }

        protected override void RaisePostBackEvent(string eventArgument)
        {
            if (eventArgument.StartsWith("Comando"))
            {
                // The argument is split on '|' into the command name and the node code.
                string[] sVarios = eventArgument.Split(Convert.ToChar("|"));
                this.OnComando(new ComandoNodoEventArgs(sVarios[0], sVarios[1]));
            }
            else
            {
                base.RaisePostBackEvent(eventArgument);
            }
        }
    }
}
