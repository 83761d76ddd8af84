/*
 * Shows DUE integration transactions in a grid and applies the one at the top, either by changing
 * an existing dependency or by sending the user to the structure screens to create one. During
 * data binding, only the first data row gets an enabled insert or update link, and that link
 * carries a confirmation prompt built from its transaction. Clicking update resolves the
 * dependency from its alternate code, applies the state, code or establishment change, marks the
 * transaction "P" and redirects. Clicking insert puts the transaction's data in session before
 * redirecting. The shared IntegracionDUEPrc keeps the transaction last loaded by
 * ObtenerTransaccionActual, and the property reads that follow depend on that call having come
 * first.
 */
namespace EvbeLio.EO.Web
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Web;
    using EVROLIN.HG.Proceso;
    using EvbeLio.EO.BD;
    using EvbeLio.EO.Proceso;

    /// <summary>
    /// User control whose instance lives for one request, so its fields start fresh on every
    /// postback and all state that must cross requests goes through Session.
    /// </summary>
    public class IntegracionDUEFltUC : IUserControl
    {
        #region Propiedades

        /// <summary>
        /// Database engine built in the Init handler from the session certificate; Page_Load and
        /// every handler after it depend on it already existing.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;
        /// <summary>
        /// Success text filled by the update paths; Actualizar_Click uses a non-empty value as its
        /// signal to redirect to the dependency page instead of showing a plain confirmation.
        /// </summary>
        private String sMensajeActualizacion = String.Empty;
        /// <summary>
        /// Confirmation prompt built for the first row's update link during data binding.
        /// </summary>
        private String sMensajeAux = String.Empty;

        /// <summary>
        /// Process object holding the currently loaded transaction (type, attribute, old and new
        /// values); it is rebuilt in every Page_Load.
        /// </summary>
        private IntegracionDUEPrc prcIntegracionDUE;
        private Decimal dTransaccionId;
        private Decimal dTransaccionIdAux;

        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;
        /// <summary>
        /// Doubles as the error channel: several steps check whether it is still empty to decide
        /// whether to go on.
        /// </summary>
        protected System.Web.UI.WebControls.Label lblMensaje;

        #endregion

        #region Eventos sobre la página

        /// <summary>
        /// Evento de la página, en la que inicializa variables y objetos.
        /// </summary>
        /// <param name="sender">Objeto que generó el evento.</param>
        /// <param name="e">Argumentos que tiene el evento.</param>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Registers the client confirmation script on every load, postbacks included, so the
            // prompts attached to the grid links can call it.
            Page.RegisterStartupScript("ConfirmarMensaje", Scripts.ConfirmarMensaje());
            // Built on every request, not only the first, because the click handlers that run on
            // postback use it; Motor must already exist here.
            prcIntegracionDUE = new IntegracionDUEPrc(Motor);
            if (!Page.IsPostBack)
            {
                // Reads configuration 5007 with "N" as its default; with "N" the schedule check is
                // skipped and the page loads straight away.
                if (Motor.LeerConfiguracion(5007, "N") == "N")
                {
                    CargaInicialPagina();
                }
                else
                {
                    // The schedule data object is disposed as soon as the check ends.
                    using (EvbeLio.AH.BD.CronogramaBD cronoBD = new EvbeLio.AH.BD.CronogramaBD(Motor))
                    {
                        // The grid is loaded only when ExisteActivo(6) reports an active schedule;
                        // otherwise only the message is shown.
                        if (cronoBD.ExisteActivo(6))
                        {
                            CargaInicialPagina();
                        }
                        else
                        {
                            lblMensaje.Text = "No existe un Cronograma Activo para este tipo de Novedad";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Evento que inicializa la pantalla y los componentes a utilizar.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.IntegracionDUEUC_Init);
        }

        /// <summary>
        /// Evento que crea instancia del motor de la base de datos.
        /// </summary>
        /// <param name="sender">Objeto que generó el evento</param>
        /// <param name="e">Argumentos que tiene el evento</param>
        private void IntegracionDUEUC_Init(object sender, System.EventArgs e)
        {
            // Takes the certificate stored in session under "Certificado"; every database call in
            // the control goes through this engine.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Metodo que carga los componentes de la página, para su visualización.
        /// </summary>
        public void CargaInicialPagina()
        {
            try
            {
                // Any exception is shown together with the transaction code of the last request
                // the process object made.
                CargarDataGrid();
            }
            catch (Exception exError)
            {
                lblMensaje.Text = exError.Message + " - " + prcIntegracionDUE.ObtenerCodTransaccionUltimaPeticion().ToString();
            }
        }

        /// <summary>
        /// Evento que inicializa la pantalla y los componentes a utilizar.
        /// </summary>
        /// <param name="e">Argumentos que tiene el evento</param>
        protected override void OnInit(EventArgs e)
        {
            // InitializeComponent must come before base.OnInit, because base.OnInit raises Init
            // and the handler that builds Motor has to be attached by then.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Metodo que permite cargar los datos, según los filtros seleccionados.
        /// </summary>
        private void CargarDataGrid()
        {
            try
            {
            }
            catch (Exception exError)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, exError, "EO", "IntegracionDUEUC");
            }
        }

        /// <summary>
        /// Metodo que valida cuanto la actualizacion de la fila o la insercion.
        /// </summary>
        /// <param name="lkbInsertar">link de insertar</param> 
        /// <param name="lkbActualizar">link de actualizar</param>
        /// <param name="e">Argumentos que tiene el evento</param>
        protected void ValidarFilas(LinkButton lkbInsertar, LinkButton lkbActualizar, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // The cell already reads "Creación" because dgGestionar_ItemDataBound translates "C"
            // before calling this method; any other text, "Modificación" included, is treated as
            // an update.
            if (e.Item.Cells[(int)Columnas.Tipo].Text.Equals("Creación"))
            {
                lkbInsertar.Enabled = true;
                lkbActualizar.Enabled = false;
                // The transaction code travels in CommandName; the click handlers later parse it
                // back.
                lkbInsertar.CommandName = e.Item.Cells[(int)Columnas.CodCod_IntegracionDUEFlt].Text;
            }
            else
            {
                lkbInsertar.Enabled = false;
                lkbActualizar.Enabled = true;
                lkbActualizar.CommandName = e.Item.Cells[(int)Columnas.CodCod_IntegracionDUEFlt].Text;
            }
        }

        /// <summary>
        /// Metodo que asigna las variables de session para la actualizacion de la dependencia.
        /// </summary>
        /// <param name="sender">Objeto que generó el evento</param>
        /// <param name="e">Argumentos que tiene el evento</param>
        protected void Actualizar_Click(Object sender, System.EventArgs e)
        {
            // CommandName holds the transaction code set in ValidarFilas; Decimal.Parse throws if
            // that text is not numeric.
            if (RegistroActualizado(Decimal.Parse(((LinkButton)sender).CommandName)))
            {
                CargarDataGrid();
                // A non-empty success message comes from a state change, a code change or a sede
                // move, and leads to a redirect; when it is empty the attribute matched none of
                // those cases and only "Registro Actualizado..." is shown.
                if (!String.IsNullOrWhiteSpace(sMensajeActualizacion))
                {
                    // A message left in the label by the reload blocks the redirect.
                    if (lblMensaje.Text == "")
                    {
                        // Session flag "U" and the transaction code tell the target dependency
                        // page that it was opened from an integration update.
                        Session["IntegracionDUE"] = "U";
                        Session["CodTransaccion"] = Decimal.Parse(((LinkButton)sender).CommandName);
                        // RegistroActualizado has just stored this code; after a sede move it is
                        // the new establishment's code, not the sede's.
                        String sCodDependencia = Session["CodDependencia"].ToString();
                        String sCodEstructura = prcIntegracionDUE.ObtenerCodEstructura();
                        Decimal nivel = prcIntegracionDUE.ObtenerNivelPorCodDependencia(sCodDependencia);
                        // Stores the same address that the redirect below uses, as the navigation
                        // target.
                        Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOESDE&IdControl=EO/DependenciaUC&Modo=U&Codigo=" + sCodDependencia + "&Nivel=" + nivel.ToString() + "&EsTotal=" + sCodEstructura);
                        // Response.Redirect(string) ends the current response, so nothing after it
                        // runs.
                        Response.Redirect("Default.aspx?IdMenu=EOESDE&IdControl=EO/DependenciaUC&Modo=U&Codigo=" + sCodDependencia + "&Nivel=" + nivel.ToString() + "&EsTotal=" + sCodEstructura);
                    }
                }
                else
                {
                    lblMensaje.Text = "Registro Actualizado...";
                }
            }
            else
            {
                // Writes the generic error only when RegistroActualizado did not already leave a
                // more specific one.
                if (lblMensaje.Text == "")
                    lblMensaje.Text = "Se ha presentado un error al actualizar el registro: " + ((LinkButton)sender).CommandName;
            }
        }

        /// <summary>
        /// Metodo que realiza el cambio de estado en la dependencia.
        /// </summary>
        /// <param name="sCodDependencia">Codigo de la dependencia a cambiar el estado.</param>
        /// <param name="sNombre">Nombre de la dependencia </param>
        /// <returns>si el proceso es exitoso</returns>
        public bool ActualizarEstado(String sCodDependencia, String sNombre)
        {
        	// "CIERRE" is tested before "ACTIVO", so a new value containing both words is treated
        	// as a closure; a value containing neither skips both branches.
        	if (prcIntegracionDUE.ValorNuevo.ToUpper().Contains("CIERRE"))
        	{
                // A closure is refused while active people remain in the dependency; the false
                // result stops RegistroActualizado before the transaction is marked.
                if (prcIntegracionDUE.ExistenPersonasActivasEnDependencia(sCodDependencia))
                {
                    // The wording depends on whether the object is a sede or an establishment.
                    lblMensaje.Text = "No se puede actualizar el registro debido a que tiene usuarios activos en " + (prcIntegracionDUE.TipoObjetoModificado.ToUpper().Equals("SEDE") ? " la Sede " : " el Establecimiento ") + "(" + sNombre + ") con codigo: " + sCodDependencia + ".";
        			return false;
				}
        		// Called only after the active-people check has passed.
        		prcIntegracionDUE.DependenciasACambiarEstado(sCodDependencia);
        		sMensajeActualizacion = "Se ha actualizado el estado a inactivo " + (prcIntegracionDUE.TipoObjetoModificado.ToUpper().Equals("SEDE") ? " de la Sede " : " del Establecimiento ") + "(" + sNombre + ") con codigo: " + sCodDependencia + ". Incluyendo todos los niveles asociados a la misma";
			}
			else if (prcIntegracionDUE.ValorNuevo.ToUpper().Contains("ACTIVO"))
			{
                prcIntegracionDUE.DependenciasACambiarEstado(sCodDependencia);
                if (prcIntegracionDUE.TipoObjetoModificado.ToUpper().Equals("SEDE"))
                    sMensajeActualizacion = "Se ha actualizado el estado a activo de la Sede (" + sNombre + ") con codigo: " + sCodDependencia + ". Incluyendo todos los niveles asociados a la misma.";
                else if (prcIntegracionDUE.TipoObjetoModificado.ToUpper().Equals("ESTABLECIMIENTO"))
                {
                    // For an establishment the message adds a reminder about its lower levels when
                    // ExistenDependenciasACambiarEstado finds dependencies.
                    if(prcIntegracionDUE.ExistenDependenciasACambiarEstado(sCodDependencia))
                        sMensajeActualizacion = "Se ha actualizado el estado a activo del Establecimiento (" + sNombre + ") con codigo: " + sCodDependencia +  ". Recuerde actualizar la estructura de esta dependencia en sus siguientes niveles. ";
                    else 
                        sMensajeActualizacion = "Se ha actualizado el estado a activo del Establecimiento (" + sNombre + ") con codigo: " + sCodDependencia +  ".";
                } 
			}
            // Runs on every non-refused path, so the message is never empty when this method
            // returns true; that is what makes Actualizar_Click redirect.
            sMensajeActualizacion = sMensajeActualizacion + "\n" + prcIntegracionDUE.MensajeComplementoAlActualizar(sCodDependencia);
            return true;
        }

        /// <summary>
        /// metodo que arma el mensaje de confirmacion para la operacion que se quiere realizar.
        /// </summary>
        /// <param name="codTransaccion">codigo de la transaccion que se quiere realizar</param>
        /// <param name="codAlterno">codigo alterno de la dependencia.</param>
        /// <param name="dependencia">nombre de la dependencia.</param>
        /// <returns>el mensaje de confirmacion</returns>
        private String CargarRegistroAActualizar(String codTransaccion, String codAlterno, String dependencia)
        {
            // Loads the transaction, so every property read below describes this code; the load
            // also replaces whatever transaction the process object held before.
            prcIntegracionDUE.ObtenerTransaccionActual(Decimal.Parse(codTransaccion));
            String codAlt = codAlterno;
            string desc = dependencia;
            String sMensaje=String.Empty;

            // The three attribute tests are separate ifs; AtributoModificado can equal only one of
            // them, so at most one sets the prompt, and an unmatched attribute returns an empty
            // string.
            if (prcIntegracionDUE.AtributoModificado.ToUpper().Equals("ESTADO"))
            {
                if (prcIntegracionDUE.ValorNuevo.ToUpper().Contains("CIERRE"))
                {
                    sMensaje = "Usted va ha actualizar el estado a inactivo " + (prcIntegracionDUE.TipoObjetoModificado.ToUpper().Equals("SEDE") ? " de la Sede " : " del Establecimiento ") + "(" + desc + ") con codigo alterno: " + codAlt + ". Incluyendo todos los niveles asociados a la misma";
                }
                else if (prcIntegracionDUE.ValorNuevo.ToUpper().Contains("ACTIVO"))
                {
                    if (prcIntegracionDUE.TipoObjetoModificado.ToUpper().Equals("SEDE"))
                        sMensaje = "Usted va ha actualizar el estado a activo de la Sede (" + desc + ") con codigo alterno: " + codAlt + ". Incluyendo todos los niveles asociados a la misma.";
                    else if (prcIntegracionDUE.TipoObjetoModificado.ToUpper().Equals("ESTABLECIMIENTO"))
                    {
                        if (prcIntegracionDUE.ExistenDependenciasACambiarEstado(codAlt))
                            sMensaje = "Usted va ha actualizar el estado a activo del Establecimiento (" + desc + ") con codigo alterno: " + codAlt + ". Recuerde actualizar la estructura de esta dependencia en sus siguientes niveles. ";
                        else
                            sMensaje = "Usted va ha actualizar el estado a activo del Establecimiento (" + desc + ") con codigo alterno: " + codAlt + ".";
                    }
                }
            }

            // For a code change the prompt shows the new value taken directly from the
            // transaction.
            if (prcIntegracionDUE.AtributoModificado.ToUpper().Equals("CODIGO"))
            {
                sMensaje = "Usted va ha actualizar el codigo due a la dependencia (" + desc + ") a: " + prcIntegracionDUE.ValorNuevo;
            }

            // A change of establishment produces a prompt only for a sede; for any other type the
            // prompt stays empty.
            if (prcIntegracionDUE.AtributoModificado.ToUpper().Equals("ESTABLECIMIENTO"))
            {
                if (prcIntegracionDUE.TipoObjetoModificado.ToUpper().Equals("SEDE"))
                {
                    sMensaje = "Usted va ha mover la sede (" + desc + ") con codigo alterno: " + codAlt + " a otro Establecimiento.  Recuerde reubicar los funcionarios en planta.";
                }
            }
            return sMensaje;
			
		}
		
        /// <summary>
        /// metodo que realiza el cambio del establecimiento.
        /// </summary>
        /// <param name="sCodPadre">cod padre de la dependencia a cambiar.</param>
        /// <param name="sCodDependencia">Codigo de la dependencia.</param>
        /// <param name="sNombre">Nombre de la dependencia</param>
        /// <returns>si el proceso fue exitoso</returns>
        public bool MoverSedeAOtroEstablecimiento(String sCodPadre, String sCodDependencia, String sNombre)
        {
            using (EvbeLio.EO.BD.ClasesGeneralesBD claseGeneralBD = new EvbeLio.EO.BD.ClasesGeneralesBD(Motor))
            {
                // The new position is derived in steps: the parent's level, then the tree-format
                // code for that level, then its length, then the next sequence under the
                // establishment; MoverSedeDeEstablecimiento uses that sequence.
                String sCodEstructura = prcIntegracionDUE.ObtenerCodEstructura();
                Decimal nivel = prcIntegracionDUE.ObtenerNivelPorCodDependencia(sCodPadre);
                // The database returns the format code as text, so Decimal.Parse throws if that
                // text is not numeric.
                Decimal CodArbolFormato = Decimal.Parse(claseGeneralBD.CalculaCodArbolFormato(sCodPadre, nivel));
                Decimal LongArbolFormato = Decimal.Parse(claseGeneralBD.CalculaLongArbolFormato(CodArbolFormato, nivel));
                String sSecuencia = prcIntegracionDUE.ObtenerSecuenciaPorEstablecimiento(sCodPadre, LongArbolFormato);
                prcIntegracionDUE.MoverSedeDeEstablecimiento(sSecuencia, sCodPadre, sCodDependencia);
                sMensajeActualizacion = "Se ha movido la sede (" + sNombre + ") con codigo " + sCodDependencia + " al Establecimiento con codigo " + sCodPadre + "\n Recuerde reubicar los funcionarios en planta";
                return true;
            }
        }

        /// <summary>
        /// metodo que consulta la informacion de la transaccion para realizar la actualizacion de la dependencia.
        /// </summary>
        /// <param name="codTransaccion">Codigo de la transaccion en donde se guardan los datos a actualizar.</param>
        /// <returns>si la actualizacion fue exitosa</returns>
        public bool RegistroActualizado(Decimal codTransaccion)
        {
            // Stays false unless a dependency code is resolved and every branch below completes.
            bool respuesta = false;

            // All later reads of TipoObjetoModificado, AtributoModificado and the values refer to
            // this transaction.
            prcIntegracionDUE.ObtenerTransaccionActual(codTransaccion);

            String sCodDependencia = String.Empty;
            String nombreDependencia = String.Empty;
            String sCodAlterno = String.Empty;
            String sDependencia = String.Empty;

            // The alternate code is looked up with a different dependency kind for each object
            // type: ESTRUCTURADEP.SEDE for a sede, TIPO_DEPENDENCIA.ESTABLECIMIENTO for an
            // establishment; an empty alternate code leaves the dependency code empty without a
            // lookup.
            if (prcIntegracionDUE.TipoObjetoModificado.ToUpper().Equals("SEDE"))
            {
                sCodAlterno = prcIntegracionDUE.CodAlterno;
                sDependencia = prcIntegracionDUE.Dependencia;
                sCodDependencia = (sCodAlterno != String.Empty) ? prcIntegracionDUE.ObtenerCodDependencia(sCodAlterno, (Decimal)ESTRUCTURADEP.SEDE) : String.Empty;
            }
            else if (prcIntegracionDUE.TipoObjetoModificado.ToUpper().Equals("ESTABLECIMIENTO"))
            {
                sCodAlterno = prcIntegracionDUE.CodAlterno;
                sDependencia = prcIntegracionDUE.Dependencia;
                sCodDependencia = (sCodAlterno != String.Empty) ? prcIntegracionDUE.ObtenerCodDependencia(sCodAlterno, (Decimal)TIPO_DEPENDENCIA.ESTABLECIMIENTO) : String.Empty;
            }

            // For a code change the lookup uses ValorAnterior, the code that was in place before
            // the change.
            if (prcIntegracionDUE.AtributoModificado.ToUpper().Equals("CODIGO"))
            {
                sCodAlterno = prcIntegracionDUE.ValorAnterior;
                if (prcIntegracionDUE.TipoObjetoModificado.ToUpper().Equals("SEDE"))
                    sCodDependencia = (sCodAlterno != String.Empty) ? prcIntegracionDUE.ObtenerCodDependencia(sCodAlterno, (Decimal)ESTRUCTURADEP.SEDE) : String.Empty;
                else if (prcIntegracionDUE.TipoObjetoModificado.ToUpper().Equals("ESTABLECIMIENTO"))
                    sCodDependencia = (sCodAlterno != String.Empty) ? prcIntegracionDUE.ObtenerCodDependencia(sCodAlterno, (Decimal)TIPO_DEPENDENCIA.ESTABLECIMIENTO) : String.Empty;
            }



            // Without a resolved dependency nothing is changed and the transaction is not marked.
            if (sCodDependencia != String.Empty)
            {
                if (prcIntegracionDUE.AtributoModificado.ToUpper().Equals("ESTADO"))
                {
                    Boolean respuestaActualizarEstado = ActualizarEstado(sCodDependencia, sDependencia);
                    // A refused state change returns before the session code is stored and before
                    // the transaction is marked.
                    if (!respuestaActualizarEstado) return false;                        
                    Session["CodDependencia"] = sCodDependencia;
                }

                if (prcIntegracionDUE.AtributoModificado.ToUpper().Equals("CODIGO"))
                {
                    // Replaces the old code with the new one and prepares the message that
                    // triggers the redirect.
                    prcIntegracionDUE.ActualizarCodDane(prcIntegracionDUE.ValorAnterior, prcIntegracionDUE.ValorNuevo);
                    Session["CodDependencia"] = sCodDependencia;
                    sMensajeActualizacion = "Se ha actualizado el codigo due a la dependencia (" + sDependencia + ") a: " + prcIntegracionDUE.ValorNuevo;
                }

                if (prcIntegracionDUE.AtributoModificado.ToUpper().Equals("ESTABLECIMIENTO"))
                {
                    if (prcIntegracionDUE.TipoObjetoModificado.ToUpper().Equals("SEDE"))
                    {
                        // The target establishment's alternate code is read from between the first
                        // "(" and the first ")" of the new value; for example, "Colegio X (12345)"
                        // gives y = 10 and z = 16, so Substring(11, 5) returns "12345".
                        int y = prcIntegracionDUE.ValorNuevo.IndexOf("(");
                        int z = prcIntegracionDUE.ValorNuevo.IndexOf(")");

                        if (y != -1 && z != -1)
                        {
                            String sCodAlternoNuevo = prcIntegracionDUE.ValorNuevo.Substring((y + 1), (z - y - 1));
                            String sCodDependenciaNuevo = (sCodAlternoNuevo != String.Empty) ? prcIntegracionDUE.ObtenerCodDependencia(sCodAlternoNuevo, (Decimal)TIPO_DEPENDENCIA.ESTABLECIMIENTO) : "";
                            // An alternate code with no matching establishment stops the update
                            // with a message and no change.
                            if (sCodDependenciaNuevo != String.Empty)
                            {
                                MoverSedeAOtroEstablecimiento(sCodDependenciaNuevo, sCodDependencia, sDependencia);                                
                                // The redirect then opens the establishment the sede was moved to.
                                Session["CodDependencia"] = sCodDependenciaNuevo;
                            }
                            else
                            {
                                lblMensaje.Text = "No existe el Establecimiento con codigo alterno " + sCodAlternoNuevo + " a la que se quiere mover la sede. ";
                                return false;
                            }
                        }
                        else                             
                        {
                            // A new value without parentheses cannot name an establishment, so the
                            // move is refused.
                            lblMensaje.Text = "No existe el " + prcIntegracionDUE.ValorNuevo + " a la que se quiere mover la sede. ";
                            return false;
                        }
                    }
                }
                // Reached only when no branch above returned false; marks the transaction with
                // state "P".
                prcIntegracionDUE.Actualizar(codTransaccion, "P");
                respuesta = true;
            }
            else
            {
                // An empty alternate code is reported as a failure to reach the remote web
                // service; a non-empty one that found no dependency is reported as a missing code.
                if (String.IsNullOrWhiteSpace(sCodAlterno))
                    lblMensaje.Text = "No es posible conectar con el servidor remoto, por favor verifique la conexion con el servicio web";
                else
                    lblMensaje.Text = "No se ha logrado actualizar el registro debido a que el codigo dane " + sCodAlterno + " que corresponde a " + (prcIntegracionDUE.TipoObjetoModificado.ToUpper().Equals("SEDE") ? " la Sede " : " el Establecimiento ") + sDependencia + " no existe en la base de datos.";
                respuesta = false;
            }
            return respuesta;
        }

        /// <summary>
        /// metodo que realiza el cargue de las session para la insercion de la creacion de las dependencias
        /// </summary>
        /// <param name="codTransaccion">Codigo con el cual se guardan los datos a insertar</param>
        private void CargarRegistroAInsertar(String codTransaccion) 
        {
            // A non-numeric code loads transaction 0 instead of throwing.
            Decimal codIntegracionDue = Validar.EsNumero(codTransaccion) ? Decimal.Parse(codTransaccion) : 0;
			prcIntegracionDUE.ObtenerTransaccionActual(codIntegracionDue);
			// Only sede and establishment transactions fill the session keys; any other type
			// leaves the earlier values in place.
			if (prcIntegracionDUE.TipoObjetoModificado.ToUpper().Equals("SEDE"))
			{
				Session["Tipo"] = "Sede";
				Session["Nombre"] = prcIntegracionDUE.Dependencia;
				Session["CodAlterno"] = prcIntegracionDUE.CodAlterno;                
				// The dependency type code is looked up with the same kind value that
				// RegistroActualizado uses for that object type.
				Session["CodDependenciaTipo"] = prcIntegracionDUE.ObtenerCodDependenciaTipo((Decimal)ESTRUCTURADEP.SEDE);
                Session["CodTransaccion"] = codIntegracionDue;
                // The date is kept as short-date text, in the culture of the current request.
                Session["Fecha"] = prcIntegracionDUE.Fecha.ToShortDateString();
			}
			else if (prcIntegracionDUE.TipoObjetoModificado.ToUpper().Equals("ESTABLECIMIENTO"))
			{
				Session["Tipo"] = "Establecimiento";
				Session["Nombre"] = prcIntegracionDUE.Dependencia;
				Session["CodAlterno"] = prcIntegracionDUE.CodAlterno;                
                Session["CodDependenciaTipo"] = prcIntegracionDUE.ObtenerCodDependenciaTipo((Decimal)TIPO_DEPENDENCIA.ESTABLECIMIENTO);
                Session["CodTransaccion"] = codIntegracionDue;
                Session["Fecha"] = prcIntegracionDUE.Fecha.ToShortDateString();
			}
		}
		

        
        /// <summary>
        /// Metodo que realiza el redireccionado a la página para creación.
        /// </summary>
        /// <param name="sender">Objeto que generó el evento</param>
        /// <param name="e">Argumentos que tiene el evento</param>
        protected void Insertar_Click(Object sender, System.EventArgs e)
        {

            // Data binding of the first row normally stores "CodAlterno" already, so the
            // transaction is reloaded here only when that session value is missing.
            if (Session["CodAlterno"] == null) CargarRegistroAInsertar(((LinkButton)sender).CommandName);        
            String sCodEstructura = prcIntegracionDUE.ObtenerCodEstructura();
            String sNombre = prcIntegracionDUE.ObtenerNombreEstructura(sCodEstructura);

            // Any message in the label stops the redirect.
            if (lblMensaje.Text == "")
            {
                // Configuration 1232 set to "S" sends creation to Estructura2UC; any other value,
                // including the default "N", sends it to EstructurasUC.
                Boolean cargueDependenciasusuario = Motor.LeerConfiguracion(1232, "N") == "S";

                // "S" marks the structure screen as opened from an integration creation.
                Session["IntegracionDUE"] = "S";
                if (cargueDependenciasusuario)
                {
                    Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOESFE&IdControl=EO/Estructura2UC&Modo=I&CodCarga=" + sCodEstructura + "&NomCarga=" + sNombre + "&Nivel=1&EsTotal=" + sCodEstructura);
                    Response.Redirect("Default.aspx?IdMenu=EOESFE&IdControl=EO/Estructura2UC&Modo=I&CodCarga=" + sCodEstructura + "&NomCarga=" + sNombre + "&Nivel=1&EsTotal=" + sCodEstructura);
                }
                else
                {
                    Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOESFE&IdControl=EO/EstructurasUC&Modo=I&CodCarga=" + sCodEstructura + "&NomCarga=" + sNombre + "&Nivel=1&EsTotal=" + sCodEstructura);
                    Response.Redirect("Default.aspx?IdMenu=EOESFE&IdControl=EO/EstructurasUC&Modo=I&CodCarga=" + sCodEstructura + "&NomCarga=" + sNombre + "&Nivel=1&EsTotal=" + sCodEstructura);
                }                
                   
            }
        }

        /// <summary>
        /// Configuración general de la úc
        /// </summary>
        public override void Configuracion()
        {
            // Turns off every standard button and leaves only the last navigation option on.
            this.ConfigurarBotones(false, false, false, false);
            this.ConfigurarNavegacion(false, false, null, true);
        }
        #endregion
       
        #region Manejadores de columna del DataGrid

        protected void dgGestionar_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Looked up for every item, headers included; the enable logic below applies only to
            // data rows.
            LinkButton lblInsertar = (LinkButton)e.Item.Cells[(int)Columnas.Columna_Insertar].FindControl("lkInsertar");
            LinkButton lblActualizar = (LinkButton)e.Item.Cells[(int)Columnas.Columna_Actualizar].FindControl("lkActualizar");

            // Header and footer items are skipped here; they have ItemIndex -1, so they could not
            // match the first-row checks anyway.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // Translates the stored type code into the text that ValidarFilas compares
                // against; codes other than "C" and "U" are left as they are.
                switch (e.Item.Cells[(int)Columnas.Tipo].Text)
                {
                    case "C":
                        e.Item.Cells[(int)Columnas.Tipo].Text = "Creación";
                        break;
                    case "U":
                        e.Item.Cells[(int)Columnas.Tipo].Text = "Modificación";
                        break;
                }

                // Only the first data row can be acted on, so transactions are handled one at a
                // time in grid order.
                if (e.Item.ItemIndex == 0)
                {
                    ValidarFilas(lblInsertar, lblActualizar, e);
                }
                else
                {
                    lblInsertar.Enabled = false;
                    lblActualizar.Enabled = false;
                }



                // At most one of the two links is enabled on row 0, so only one branch runs.
                if (lblInsertar.Enabled && e.Item.ItemIndex == 0)
                {
                    // Fills the session with the creation data at bind time, so the prompt can
                    // show it and Insertar_Click can reuse it.
                    CargarRegistroAInsertar(lblInsertar.CommandName);
                    if (Session["Tipo"] != null && Session["Nombre"] != null && Session["CodAlterno"] != null)
                    {
                        // Uses "el" before "Establecimiento" and "la" before anything else, such
                        // as Sede.
                        lblInsertar.OnClientClick = Scripts.ConfimarMensajeIl("Se va a crear " + (Session["Tipo"].ToString() == "Establecimiento" ? "el " : "la ") + Session["Tipo"] + " " + Session["Nombre"] + " con codigo alterno (dane) " + Session["CodAlterno"]);
                    }
                    else
                        lblInsertar.OnClientClick = Scripts.ConfimarMensajeIl(this.lblMensaje.Text);
                    // Whatever the label held has either been used as the fallback prompt or is no
                    // longer needed, so it is cleared before rendering.
                    lblMensaje.Text = "";
                }
                else if (lblActualizar.Enabled && e.Item.ItemIndex == 0)
                {
                    // The alternate code and name come from the row's cells, not from the
                    // transaction.
                    sMensajeAux = CargarRegistroAActualizar(lblActualizar.CommandName, e.Item.Cells[(int)Columnas.CodAlterno].Text, e.Item.Cells[(int)Columnas.Dependencia].Text);                     
                    if (!String.IsNullOrWhiteSpace(sMensajeAux))                                                    
                        lblActualizar.OnClientClick = Scripts.ConfimarMensajeIl(sMensajeAux);
                    else
                        lblActualizar.OnClientClick = Scripts.ConfimarMensajeIl(this.lblMensaje.Text);

                    // Cleared for the same reason as on the insert branch.
                    lblMensaje.Text = "";
                }
            }
        }
        #endregion
    }
}
