/*
 * Shows a tree of dependencies rooted at the code passed in the query string, lists the posts of
 * the selected dependency, and hands insert, update and delete work to other controls by
 * redirecting to them. Init builds Motor from the session certificate before Load runs, and every
 * Load copies the query-string values into fields. The tree command, post and reload handlers then
 * read those fields to build the URLs they redirect to. A list item's value carries a post code
 * and a consecutive number joined by '-', which the modify and delete handlers split apart again.
 */
using System;
using System.Collections.Generic;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.EO.BD;
using EOProceso;
using EVROLIN.HG.Web;
using Modelos = EvbeLio.EO.Modelo;
using System.Data;
using System.Web.UI.WebControls;

namespace EvbeLio.EO.Web
{
	/// <summary>
	/// Description: Clase de Presentación para el page que gestiona el modulo de Estructura Organigrama
	/// </summary>
	public class Estructura2UC  : IUserControl
	{
		#region Metodos Generados
		/// <summary>
		/// Fields do not survive between requests, so each one holds what Page_Load read from this
		/// request's query string.
		/// </summary>
		private decimal dNivel;
		private string sCodEstructura;
		private string sNomEstructura;
		private string sEstructuraTotal;
		private string sCodEstructuraPadre;
		private string sCodDependenciaActual;
		
		//Conexion EVROLIN
		private Motor Motor;

		protected Button btnCargarNodoRaiz;
		protected Button btnCargarxNodo;
		protected LinkButton lnkInsertarCargo;
		protected LinkButton lnkModificarCargo;
		protected LinkButton lnkEliminarCargo;
		protected TreeViewSL trvEstructura;
		protected Label lblCargos;
		protected ListBox lstCargos;
		protected Label lblMensajes;

		protected void Page_Load(object sender, EventArgs e)
		{
            // On a postback the anti-forgery token is checked before anything else; if the check
            // fails, the message is set and the exception is rethrown, so the rest of the request
            // does not run.
            try
            {
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            // The current code and the parent code both come from CodCarga; trvEstructura_Comando
            // and lnkInsertarCargo_Click later overwrite one or the other.
            sCodEstructura = Page.Request.Params["CodCarga"];
			sCodEstructuraPadre = Page.Request.Params["CodCarga"];
			sNomEstructura = Page.Request.Params["NomCarga"];
			sEstructuraTotal = Page.Request.Params["EsTotal"];
			// Convert.ToDecimal turns a missing Nivel into 0 and throws a FormatException on text
			// that is not a number.
			dNivel = Convert.ToDecimal(Page.Request.Params["Nivel"]);
            sCodDependenciaActual = Page.Request.Params["CodDependenciaActual"]; 
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            lnkEliminarCargo.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());


            // Only the first request builds the tree and searches for the dependency named by
            // CodDependenciaActual.
            if (!Page.IsPostBack)
	  		{
                CargarArbol(sCodEstructura);
                // The root node itself is never compared; the search starts with its children.
                if (trvEstructura.Nodes.Count > 0 && !string.IsNullOrEmpty(sCodDependenciaActual))
                    SeleccionarNodoActual((TreeNodeSL)trvEstructura.Nodes[0]); 
			}
		}

        /// <summary>
        /// Searches depth-first for a descendant whose Value equals sCodDependenciaActual and
        /// expands only that node's direct parent, then returns true so every caller stops. For
        /// root R &gt; A &gt; B with B matching, the call on R recurses into A, finds B, expands A
        /// and returns true, and R stays as it was.
        /// </summary>
        private bool SeleccionarNodoActual(TreeNodeSL parent)
        {
            if (parent.ChildNodes.Count > 0)
            {
                foreach (TreeNodeSL node in parent.ChildNodes)
                {
                    if (node.Value.Equals(sCodDependenciaActual))
                    {
                        parent.Expand();
                        return true; 
                    }
                    {
                        // The search reaches this block only for a child that did not match, and
                        // it continues into that child's subtree.
                        var result = SeleccionarNodoActual(node);
                        if (result)
                            return true;
                    }
                }
            }
            return false; 
        }

        /// <summary>
        /// Init fires before Load, so Motor exists by the time Page_Load and the event handlers use
        /// it.
        /// </summary>
        private void Estructura2UC_Init(object sender, EventArgs e)
		{
			Motor = new Motor((Certificado)Page.Session["Certificado"]);
		}
		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent has to attach the Init handler before base.OnInit raises the Init
		/// event, or Motor would never be created.
		/// </summary>
		override protected void OnInit( EventArgs e )
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit( e );
		}
		
		/// <summary> Método necesario para admitir el Diseñador, no se puede modificar
		/// el contenido del método con el editor de código. </summary>
		private void InitializeComponent()
		{
			Load += new EventHandler( Page_Load );
			Init += new EventHandler(Estructura2UC_Init);
			lnkInsertarCargo.Click += new EventHandler(this.lnkInsertarCargo_Click);
			lnkModificarCargo.Click += new EventHandler(this.lnkModificarCargo_Click);
			lnkEliminarCargo.Click += new EventHandler(this.lnkEliminarCargo_Click);
		}


		#endregion

		/// <summary>
		/// e.Nodo is the code of the node the command targets. Every successful case stores in
		/// Session["Navegar"] where to come back to before redirecting, because the redirect ends
		/// the request.
		/// </summary>
		protected void trvEstructura_Comando(object sender, ComandoNodoEventArgs e)
		{
        	lblMensajes.Text = "";

            sCodEstructura = e.Nodo;
            switch (e.Comando)
			{
				case "ComandoInsertar":
					using (DependenciaBD vDependencia = new DependenciaBD(Motor))
					{
						// Children can be added only under a dependency that VerificaEsGrupo
						// accepts. The new level is the parent's level plus one, so a parent at
						// level 2 gives Nivel=3.
						if (vDependencia.VerificaEsGrupo(sCodEstructura))
						{
							dNivel = vDependencia.ObtenerNivel(sCodEstructura) + 1;
							Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOESFE&IdControl=EO/Estructura2UC&Modo=U&CodCarga=" + sCodEstructura + "&NomCarga=" + sNomEstructura + "&Nivel=" + dNivel.ToString() + "&EsTotal=" + sEstructuraTotal);
							Response.Redirect("Default.aspx?IdMenu=EOES&IdControl=EO/DependenciaUC&Modo=I&Codigo=" + sCodEstructura + "&Nivel=" + dNivel.ToString() + "&EsTotal=" + sCodEstructuraPadre + "&HGA=C");
						}
						else
						{
							lblMensajes.Text = "La Dependencia Padre no EsGrupo";
						}
					}
					break;
				case "ComandoActualizar":
					using (DependenciaBD vDependencia = new DependenciaBD(Motor))
					{
						dNivel = vDependencia.ObtenerNivel(sCodEstructura);
						// A level of 0 or less leads to no redirect and no message.
						if (dNivel > 0)
						{
							Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOESFE&IdControl=EO/DependenciaUC&Modo=U&Codigo=" + sCodEstructura + "&NomCarga=" + sNomEstructura + "&Nivel=" + dNivel.ToString() + "&EsTotal=" + sEstructuraTotal);
							Response.Redirect("Default.aspx?IdMenu=EOES&IdControl=EO/DependenciaUC&Modo=U&Codigo=" + sCodEstructura + "&Nivel=" + dNivel.ToString() + "&EsTotal=" + sCodEstructuraPadre + "&HGA=C");
						}
					}
					break;
				case "ComandoEliminar":
					try
					{
						sCodEstructura = e.Nodo;
						using (DependenciaBD vDependencia = new DependenciaBD(Motor))
						{
							vDependencia.Borrar(sCodEstructura);
							// dNivel here is the Nivel from this request's query string, not the
							// deleted node's level. At level 1 the structure record with the same
							// code is deleted as well.
							if (dNivel == 1)
							{
								EstructuraBD vEstructura = new EstructuraBD(Motor);
								vEstructura.Borrar(sCodEstructura);
							}
							// Reloads this control with the total structure code as root and
							// Nivel=1.
							Response.Redirect("Default.aspx?IdMenu=EOES&IdControl=EO/Estructura2UC&Modo=U&CodCarga=" + sEstructuraTotal + "&NomCarga=&Nivel=1&EsTotal=" + sCodEstructuraPadre);
						}
					}
					catch (ApplicationException vEx)
					{
						lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "Estructura2UC");
					}
					catch (Exception vEx)
					{
						lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "Estructura2UC");
					}
					break;
			}
		}

		/// <summary>
		/// Fills trvEstructura from the given root code using the named key, table and parent
		/// columns. Errors are written to lblMensajes rather than thrown.
		/// </summary>
		public void CargarArbol(string CodDependencia)
		{
			try
			{
				UtilHGWeb UtilHGWeb = new UtilHGWeb();
				UtilHGWeb.CargarNodos(trvEstructura, "CodDependencia", "Dependencia", "Dependencia_TEO", "CodPadre", CodDependencia, Motor);
			}
			catch (ApplicationException vEx)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "Estructura2UC");
			}
			catch (Exception vEx)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "Estructura2UC");
			}
		}
		
		/// <summary>
		/// Rebuilds lstCargos from scratch. A row with code A12, consecutive 3 and name Jefe
		/// becomes value "A12-3" and text "A12 Jefe".
		/// </summary>
		public void Cargar_Cargos(string CodigoDependencia)
		{
			lstCargos.Items.Clear();
			using (EstructuraBD vEstructura = new EstructuraBD(Motor))
			{
				vEstructura.Cosultar_Cargo(CodigoDependencia);
                foreach (DataRow row in vEstructura.DataSourceCargos.Rows)
				{
					ListItem oItem = new ListItem();
					oItem.Value = row["CodCargoEmpresa"].ToString() + "-" + row["Consecutivo"].ToString();
					oItem.Text = row["CodCargoEmpresa"].ToString() + " " + row["CargoEmpresa"].ToString();
					lstCargos.Items.Add(oItem);
				}
			}
		}

		/// <summary>
		/// Choosing a tree node makes it the current dependency and lists its posts.
		/// </summary>
		protected void trvEstructura_SelectedNodeChanged(object sender, EventArgs e)
		{
			lblMensajes.Text = "";
			sCodEstructura = trvEstructura.SelectedNode.Value;
			Cargar_Cargos(sCodEstructura);
		}
		private void lnkInsertarCargo_Click(object sender, EventArgs e)
		{
			lblMensajes.Text = "";
			try
			{
                using (EstructuraPrc Estructura = new EstructuraPrc(Motor))
				{
					// This ApplicationException is caught below, so the user only sees its
					// message.
					if (trvEstructura.SelectedNode == null)
						throw new ApplicationException("Debe seleccionar una Dependencia");
					sCodEstructura = trvEstructura.SelectedNode.Value;
					if (Estructura.EstaActivo(sCodEstructura))
					{
                        // The parent code is read again from CodCarga, which undoes the change
                        // trvEstructura_Comando may make to this field.
                        sCodEstructuraPadre = Page.Request.Params["CodCarga"];
                        // Consecutivo=0 tells CargoDependenciaUC, opened in insert mode, that the
                        // post is new.
                        Response.Redirect("Default.aspx?IdMenu=EOES&IdControl=EO/CargoDependenciaUC&Modo=I&Codigo=" + sCodEstructura + "&Empresa=" + sEstructuraTotal + "&Consecutivo=0&Dependencia=" + sNomEstructura + "&Nivel=" + dNivel.ToString() + "&EsTotal=" + sCodEstructuraPadre); 
						
					}
					else
					{
                        lblMensajes.Text = "La dependencia seleccionada se encuentra inactiva";
						lblMensajes.Visible = true;
					}
				}
			}
			catch (ApplicationException vEx)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "Estructura2UC");
			}
			catch (Exception vEx)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "Estructura2UC");
			}
		}
		private void lnkModificarCargo_Click(object sender, EventArgs e)
		{
			lblMensajes.Text = "";
			string sValue;
			char[] Separador = { Convert.ToChar("-") };
			string[] sValoresStr = new string[1];
			try
			{
				// A selected post is required; the tree's selected node gives the dependency.
				if (lstCargos.SelectedItem != null)
				{
					sCodEstructura = trvEstructura.SelectedNode.Value;
                    using (EstructuraPrc Estructura = new EstructuraPrc(Motor))
					{
						if (Estructura.EstaActivo(sCodEstructura))
						{
							sValue = lstCargos.SelectedItem.Value.ToString();
							// Splitting "A12-3" gives Empresa=A12 and Consecutivo=3 for the update
							// URL.
							sValoresStr = sValue.Split(Separador);
							sValue = sValoresStr[0];
                            Response.Redirect("Default.aspx?IdMenu=EOES&IdControl=EO/CargoDependenciaUC&Modo=U&Codigo=" + sCodEstructura + "&Empresa=" + sValue + "&Consecutivo=" + sValoresStr[1] + "&Dependencia=" + sNomEstructura + "&Nivel=" + dNivel.ToString() + "&EsTotal=" + sCodEstructuraPadre);
						}
						else
						{
                            lblMensajes.Text = "La  dependencia seleccionada se encuentra inactiva";
							lblMensajes.Visible = true;
						}
					}
				}
				else
				{
					lblMensajes.Text = " Debe seleccionar un cargo";
					lblMensajes.Visible = true;
				}
			}
			catch (ApplicationException vEx)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "Estructura2UC");
			}
			catch (Exception vEx)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "Estructura2UC");
			}
		}
		private void lnkEliminarCargo_Click(object sender, EventArgs e)
		{
			lblMensajes.Text = "";
			string sValue;
			char[] Separador = { Convert.ToChar("-") };
			string[] sValoresStr = new string[1];
			if (lstCargos.SelectedItem != null)
			{
				sCodEstructura = trvEstructura.SelectedNode.Value;
				sValue = lstCargos.SelectedItem.Value.ToString();
				// The value is split before the try, so problems with the split are not caught
				// there.
				sValoresStr = sValue.Split(Separador);
				sValue = sValoresStr[0];
				try
				{
                    using (EstructuraPrc Estructura = new EstructuraPrc(Motor))
					{
						if (Estructura.EstaActivo(sCodEstructura))
						{
                            using (CargoDependenciaBD vCargoDependencia = new CargoDependenciaBD(Motor))
							{
								// The consecutive part is parsed as a decimal, and the list is
								// reloaded afterwards so the deleted post disappears.
								vCargoDependencia.Borrar(sCodEstructura, sValue, decimal.Parse(sValoresStr[1]));
								Cargar_Cargos(sCodEstructura);
							}
						}
						else
						{
							lblMensajes.Text = "La dependencia seleccionada se encuentra inactiva";
							lblMensajes.Visible = true;
						}
					}
				}
				catch (ApplicationException vEx)
				{
					lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "Estructura2UC");
				}
				catch (Exception vEx)
				{
					lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "Estructura2UC");
				}
			}
			else
			{
                lblMensajes.Text = " Debe Seleccionar un  Cargo ";
				lblMensajes.Visible= true;
			}
		}
		#region "Nodos"
		/// <summary>
		/// Rebuilds the tree from the CodCarga of this request, which shows the original root
		/// again.
		/// </summary>
		protected void btnCargarNodoRaiz_Click(object sender, EventArgs e)
		{
			try
			{
				trvEstructura.Nodes.Clear();
				CargarArbol(sCodEstructura);
			}
			catch (ApplicationException vEx)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "Estructura2UC");
			}
			catch (Exception vEx)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "Estructura2UC");
			}
		}

		/// <summary>
		/// Rebuilds the tree with the selected node as its root, so the view narrows to that
		/// branch.
		/// </summary>
		protected void btnCargarxNodo_Click(object sender, EventArgs e)
		{
			try
			{
				if (trvEstructura.SelectedNode != null)
				{
					string sRaiz = trvEstructura.SelectedNode.Value;
					trvEstructura.Nodes.Clear();
					CargarArbol(sRaiz);
				}
				else
					throw (new ApplicationException("Debe Seleccionar un nodo"));
			}
			catch (ApplicationException vEx)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "Estructura2UC");
			}
			catch (Exception vEx)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, vEx, "EO", "Estructura2UC");
			}
		}

		#endregion
		#endregion

		public override void Configuracion()
		{
			NoImplementaNavegacion();
		}

		/// <summary>
		/// The generic delete is not supported; deletions go through the tree command and the post
		/// delete link.
		/// </summary>
		public override void Eliminar(Dictionary<string, string> ParametrosReservados)
		{
			throw new NotSupportedException();
		}
	}
}
