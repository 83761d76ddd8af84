/*
 * Shows one evaluation model's header data read-only and manages its attributes through two paged
 * grids: attributes already assigned and candidates still to assign. On first load it reads the
 * model named by the Codigo parameter and keeps its position, level and job manual codes in hidden
 * fields. It then fills the group and type drop-downs, which filter the candidate grid together
 * with those hidden codes. Adding or deleting is refused once the model has ratings, except for
 * class 2 with type 5, and both grids are reloaded after each change. Postbacks must pass the
 * anti-forgery check before any other work.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.ED.BD;
using EvbeLio.ED.Proceso;
using EvbeLio.EO.BD;
using System.Web.Helpers;
using System.Web.Mvc;

namespace EvbeLio.ED.Web
{
    public class EvaluacionModeloAtributoUC : IUserControl
    {
        #region Variables
        private Motor Motor;
        /// <summary>
        /// Read from the request on every load and passed to the group and type list queries.
        /// </summary>
        private string CodCarga;
        private string sModo;
        private ClasesGeneralesPrc _clasesGeneralesPrc;

        #endregion

        #region Controles

        /// <summary>
        /// Hidden fields carry the model key and its position, level and manual codes across
        /// postbacks; the candidate query on later requests reads them instead of reading the model
        /// again.
        /// </summary>
        protected HiddenField hdCodEvaluacionModelo;
        protected HiddenField hdCodCargoEmpresa;
        protected HiddenField hdNivelcargoEmpresa;
        protected HiddenField hdCodManualCargo;
        protected Label lblTituloForma;
        protected TextBox txtCodEvaluacionClase;
        protected TextBox txtCodEvaluacionTipo;
        protected TextBox txtCodigoEvaluacionModelo;
        protected TextBox txtDescripcion;
        protected TextBox txtClaseEvalucacion;
        protected TextBox txtTipoEvaluacion;
        protected TextBox txtManualCargo;
        protected TextBox txtCodCargoEmpresa;
        protected TextBox txtCargoempresaDescripcion;
        protected Label lblNivel;
        protected TextBox txtNivel;
        protected DataGrid dgAtributosModelo;
        protected DropDownList ddlGrupo;
        protected DropDownList ddlTipo;
        protected DataGrid dgAtributo;
        protected Label lblMensajes;

        #endregion


        /// <summary>
        /// Evento Page_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Only postbacks are validated; the first request has no posted form token to
                // check.
                if (IsPostBack)
                {
                    AntiForgery.Validate();
                }
            } catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // The message is set before rethrowing, and the rethrow stops the rest of the
                // load.
                throw;
            }

            CodCarga = this.Page.Request.Params["CodCarga"];
            sModo = this.Page.Request.Params["Modo"];
            // Cleared on every request so that a message from an earlier postback does not stay on
            // screen.
            lblMensajes.Text = "";
            if (!this.Page.IsPostBack)
            {
                hdCodEvaluacionModelo.Value = this.Page.Request.Params["Codigo"];
                // Order matters. CargarControles fills the hidden codes, and CargarGrupo must come
                // before CargarTipoAtributo because types are filtered by the selected group. The
                // candidate grid comes last because it reads all of these values.
                CargarControles(hdCodEvaluacionModelo.Value);
                CargarAtributosModelo();
                CargarGrupo();
                CargarTipoAtributo();
                CargarAtributosPorAsignarModelo();
            }
        }

        /// <summary>
        /// Evento Page_Init, crea el motor de datos
        /// </summary>
        private void Page_Init(object sender, EventArgs e)
        {
            // Motor must exist before Page_Load, since every loader and handler here uses it;
            // _clasesGeneralesPrc is built on the same Motor.
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
            _clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
        }

        /// <summary>
        /// Cargar Tipo Atributo Filtrado
        /// </summary>
        private void CargarTipoAtributo()
        {
            // Cargar Lista
            TipoLsSel ls = new TipoLsSel(this.Motor, false, CodCarga);
            // When ddlGrupo has no items, SelectedValue is an empty string, and that is what
            // reaches Motor.Sql.Cadena.
            ls.Condicion = "CODATRIBUTOGRUPO = " + Motor.Sql.Cadena(ddlGrupo.SelectedValue);
            ls.CargarDatos();
            ddlTipo.DataSource = ls.DataSource;
            ddlTipo.DataTextField = ls.DataTextField;
            ddlTipo.DataValueField = ls.DataValueField;
            ddlTipo.DataBind();
        }

        /// <summary>
        /// Cargar Grupo
        /// </summary>
        private void CargarGrupo()
        {
            // Cargar Lista
            GrupoLsSel ls = new GrupoLsSel(this.Motor, false, CodCarga);
            ls.CargarDatos();
            ddlGrupo.DataSource = ls.DataSource;
            ddlGrupo.DataTextField = ls.DataTextField;
            ddlGrupo.DataValueField = ls.DataValueField;
            ddlGrupo.DataBind();
        }

        /// <summary>
        /// Metodo para cargar los datos actualocestar de tabla para modificarlos
        /// </summary>
        /// <param name="CodEvaluacionModelo">Identificador del registro con el que se cargan los datos del registro para Modificar</param>
        private void CargarControles(string CodEvaluacionModelo)
        {
            try
            {
                using (EvaluacionModeloBD oData = new EvaluacionModeloBD(Motor))
                {
                    //Carga de las variables los detalles del registro acutal de la tabla
                    oData.Seleccionar(CodEvaluacionModelo);
                    EvaluacionModeloDs.EvaluacionModelo_TEDDataTable LTabla = (EvaluacionModeloDs.EvaluacionModelo_TEDDataTable)oData.DataSource;
                    // Exactly one row is required; otherwise the controls stay empty and the
                    // number of rows read is reported.
                    if (LTabla.Rows.Count == 1)
                    {
                        EvaluacionModeloDs.EvaluacionModelo_TEDRow LRow = (EvaluacionModeloDs.EvaluacionModelo_TEDRow)LTabla.Rows[0];
                        // Carga actual de los datos del dataset
                        txtCodigoEvaluacionModelo.Text = CodEvaluacionModelo;
                        txtDescripcion.Text = LRow.DESCRIPCION;
                        // These description loaders read Rows[0] directly; if a code has no
                        // matching row, the exception is caught below and its message shown.
                        CargarEvaluacionClase(LRow.CODEVALUACIONCLASE);
                        CargarTipoEvaluacion(LRow.CODEVALUACIONTIPO);
                        txtCodEvaluacionClase.Text = LRow.CODEVALUACIONCLASE;
                        txtCodEvaluacionTipo.Text = LRow.CODEVALUACIONTIPO;

                        // The job manual is optional; when it is null, hdCodManualCargo and
                        // txtManualCargo keep their previous values, which are empty on first
                        // load.
                        if (!LRow.IsCODMANUALCARGONull())
                        {
                            hdCodManualCargo.Value = LRow.CODMANUALCARGO;
                            txtManualCargo.Text = _clasesGeneralesPrc.ValidarManualCargo(LRow.CODMANUALCARGO, false);
                        }
                        hdCodCargoEmpresa.Value = LRow.CODCARGOEMPRESA;
                        txtCodCargoEmpresa.Text = LRow.CODCARGOEMPRESA;
                        CargoEmpresaNivel sqlTemp = new CargoEmpresaNivel(Motor, false);
                        txtCargoempresaDescripcion.Text = sqlTemp.ValidaCargoEmpresa(txtCodCargoEmpresa.Text);

                        hdNivelcargoEmpresa.Value = LRow.NIVELCARGOEMPRESA;
                        // Uses the hidden values just set, so the level description matches this
                        // model's position and level.
                        CargarCargoEmpresaNivel(hdCodCargoEmpresa.Value, hdNivelcargoEmpresa.Value);

                        // All header boxes are disabled; on this screen only the attribute
                        // assignments change.
                        txtCodigoEvaluacionModelo.Enabled = false;
                        txtDescripcion.Enabled = false;
                        txtClaseEvalucacion.Enabled = false;
                        txtTipoEvaluacion.Enabled = false;
                        txtManualCargo.Enabled = false;
                        txtCodCargoEmpresa.Enabled = false;
                        txtCargoempresaDescripcion.Enabled = false;
                        txtNivel.Enabled = false;
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leídos=" + LTabla.Rows.Count.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }
        /// <summary>
        /// Cargar Atributos del modelo
        /// </summary>
        private void CargarAtributosModelo()
        {
            using (EvaluacionModeloAtributoBD oData = new EvaluacionModeloAtributoBD(Motor))
            {
                int paginaActual = 0;
                // Guardar página actual
                paginaActual = dgAtributosModelo.CurrentPageIndex;
                // The page index is reset before binding because DataGrid throws when
                // CurrentPageIndex is not below the new PageCount. Example: viewing index 2 of
                // three pages, a delete leaves two pages; 2 < 2 fails, so the grid stays on index
                // 0.
                dgAtributosModelo.CurrentPageIndex = 0;

                oData.ConsultarAtributosAsignados(hdCodEvaluacionModelo.Value);
                dgAtributosModelo.DataSource = oData.Datos;
                dgAtributosModelo.DataBind();

                if (paginaActual < dgAtributosModelo.PageCount)
                {
                    dgAtributosModelo.CurrentPageIndex = paginaActual;
                    // A second bind is needed so that the rows of the restored page are the ones
                    // rendered.
                    dgAtributosModelo.DataBind();
                }
            }
        }

        /// <summary>
        /// Cargar Atributos por asignar al modelo
        /// </summary>
        private void CargarAtributosPorAsignarModelo()
        {
            using (EvaluacionModeloAtributoBD oData = new EvaluacionModeloAtributoBD(Motor))
            {
                int paginaActual = 0;
                // Guardar página actual
                paginaActual = dgAtributo.CurrentPageIndex;
                dgAtributo.CurrentPageIndex = 0;

                // Filters by model, position, group, type, level and manual; the position, level
                // and manual codes come from the hidden fields set in CargarControles.
                oData.ConsultarAtributosPorAsignar(hdCodEvaluacionModelo.Value, hdCodCargoEmpresa.Value, ddlGrupo.SelectedValue, ddlTipo.SelectedValue, hdNivelcargoEmpresa.Value, hdCodManualCargo.Value);
                dgAtributo.DataSource = oData.Datos;
                dgAtributo.DataBind();

                // Same save, reset and restore page logic as CargarAtributosModelo.
                if (paginaActual < dgAtributo.PageCount)
                {
                    dgAtributo.CurrentPageIndex = paginaActual;
                    dgAtributo.DataBind();
                }
            }
        }

        /// <summary>
        /// Evento Onitem dgAtributosModelo
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void dgAtributosModelo_ItemCommand1(object source, DataGridCommandEventArgs e)
        {
            if (e.CommandName.ToString() == "Eliminar")
            {
                try
                {
                   // Obtener la informacion del registro
                    DataGrid oDataGrid = (DataGrid)source;
                    using (EvaluacionModeloAtributoBD oData = new EvaluacionModeloAtributoBD(Motor))
                    {
                        // Class "2" with type "5" lets the change through even when the model
                        // already has ratings.
                        bool bModelo = txtCodEvaluacionClase.Text == "2" && txtCodEvaluacionTipo.Text == "5";
                        //Validar si existen Calificaciones asociadas al modelo
                        decimal dExisteCalificacion = oData.ExisteCalificacionAtributos(hdCodEvaluacionModelo.Value);

                        // Both operands are already computed, so the non-short-circuit | gives the
                        // same result as ||.
                        if (dExisteCalificacion == 0 | bModelo)
                        {
                            // In this grid cell 0 holds the attribute key and cell 3 the text
                            // shown in the message, so the column order must keep them there.
                            oData.Eliminar(hdCodEvaluacionModelo.Value, oDataGrid.Items[e.Item.ItemIndex].Cells[0].Text);
                            MostrarMensajes("Se eliminó Atributo - " + oDataGrid.Items[e.Item.ItemIndex].Cells[3].Text, ExcepcionTipo.Informativo);

                            // Both grids are reloaded because an assignment change affects both
                            // the assigned list and the candidate list.
                            CargarAtributosModelo();
                            CargarAtributosPorAsignarModelo();
                        }
                        else
                            lblMensajes.Text = "No es posible modificar los Atributos, Atributos ya calificados.";
                    }
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = ex.Message;
                }
            }
        }

        protected void ddlGrupo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Types are reloaded before the candidates so that the candidate query reads a type
            // from the new group's list.
            CargarTipoAtributo();
            CargarAtributosPorAsignarModelo();
        }

        protected void ddlTipo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the candidate grid depends on the type, so the assigned grid is not reloaded.
            CargarAtributosPorAsignarModelo();
        }

        protected void dgAtributo_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            if (e.CommandName.ToString() == "Agregar")
            {
                try
                {
                    // Obtener la informacion del registro
                    DataGrid oDataGrid = (DataGrid)source;
                    using (EvaluacionModeloAtributoBD oData = new EvaluacionModeloAtributoBD(Motor))
                    {
                        bool bModelo = txtCodEvaluacionClase.Text == "2" && txtCodEvaluacionTipo.Text == "5";
                        //Validar si existen Calificaciones asociadas al modelo
                        decimal dExisteCalificacion = oData.ExisteCalificacionAtributos(hdCodEvaluacionModelo.Value);

                        if (dExisteCalificacion == 0 | bModelo)
                        {
                            string bEstadoNT = "N";
                            // A checked chkAtributo sends "S" to Insertar, otherwise "N".
                            if (((CheckBox)dgAtributo.Items[e.Item.ItemIndex].FindControl("chkAtributo")).Checked)
                                bEstadoNT = "S";

                            // In the candidate grid the key is cell 0 and the name is cell 1, a
                            // different layout from the assigned grid.
                            oData.Insertar(hdCodEvaluacionModelo.Value, oDataGrid.Items[e.Item.ItemIndex].Cells[0].Text, bEstadoNT);
                            MostrarMensajes("Se Asignó Atributo - " + oDataGrid.Items[e.Item.ItemIndex].Cells[1].Text, ExcepcionTipo.Informativo);

                            CargarAtributosModelo();
                            CargarAtributosPorAsignarModelo();
                        }
                        else
                            lblMensajes.Text = "No es posible modificar los Atributos, Atributos ya calificados.";
                    }
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = ex.Message;
                }
            }
        }


        /// <summary>
        /// Cargar la descripción de la clase de evaluación
        /// </summary>
        private void CargarEvaluacionClase(string sEvaluacionClase)
        {
            EvaluacionClase ls = new EvaluacionClase(this.Motor, false);
            ls.Condicion = "CodEvaluacionClase = " + sEvaluacionClase;
            ls.CargarDatos();
            // Column 1 of the first row is taken as the class description.
            txtClaseEvalucacion.Text = ls.DataSource.Rows[0].ItemArray[1].ToString();
        }

        /// <summary>
        /// Cargar la descripción del tipo de evaluación
        /// </summary>
        private void CargarTipoEvaluacion(string sCodEvaluacionTipo)
        {
            EvaluacionTipoLsSel ls = new EvaluacionTipoLsSel(this.Motor, false, "");
            ls.Condicion = "CodEvaluacionTipo = " + sCodEvaluacionTipo;
            ls.CargarDatos();
            // Column 1 of the first row is taken as the type description.
            txtTipoEvaluacion.Text = ls.DataSource.Rows[0].ItemArray[1].ToString();
        }

        /// <summary>
        /// Cargar la descripción del nivel del cargo
        /// </summary>
        private void CargarCargoEmpresaNivel(string sCargoCargoEmpresa, string sCodNivel)
        {
            CargoEmpresaNivel ls = new CargoEmpresaNivel(this.Motor, false);
            // The position code goes through Motor.Sql.Cadena while the level is appended as
            // given, and both conditions must match for the description row.
            ls.Condicion = "CODCARGOEMPRESA = " + Motor.Sql.Cadena(sCargoCargoEmpresa) + " and nivel = " + sCodNivel;
            ls.CargarDatos();
            txtNivel.Text = ls.DataSource.Rows[0].ItemArray[1].ToString();
        }

        protected void dgAtributo_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // Sets the requested page first; CargarAtributosPorAsignarModelo then keeps it if it
            // is still within the page count after reloading.
            if (this.Page.IsPostBack)
            {
                //Actualizar el grid con la seleccion de la pagina
                dgAtributo.CurrentPageIndex = e.NewPageIndex;
                this.CargarAtributosPorAsignarModelo();
            }
        }

        protected void dgAtributosModelo_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (this.Page.IsPostBack)
            {
                //Actualizar el grid con la seleccion de la pagina
                dgAtributosModelo.CurrentPageIndex = e.NewPageIndex;
                // CargarAtributosModelo keeps the new index only while it stays below PageCount
                // after rebinding.
                this.CargarAtributosModelo();
            }
        }

        #region Eventos

        public override void Configuracion()
        {
            // Delegates to the base class's NoImplementaNavegacion for this control's
            // configuration.
            base.NoImplementaNavegacion();
        }

        #endregion

    }
}
