/*
 * Insert and edit form for one program, driven by the Modo query parameter ("I" or "U") and the
 * OPCIONES bit value. On the first load it fills four drop-downs and, in update mode, copies the
 * stored record into the controls through CargarDatos. Text-change handlers look up institution
 * and responsible-employee names as codes are typed, and the state list shows a confirmation box
 * for finalizing states. btnAceptar_Click validates every field, then either inserts with a new
 * sequence value or updates after rechecking the stored state, and leaves through
 * RedireccionDesdeCRUD. Motor and the employee lookup are created in Init and shared by all later
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using EvbeLio.BS.BD;
using EvbeLio.BS.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

namespace EvbeLio.BS.Web
{
   public class ProgramaUC : IUserControl
   {
      #region Propiedades
      private const Int32 INSCRIBE = 1;
      /// <summary>
      /// These are bit masks. FINALIZA needs both the 1 and 2 bits: an OPCIONES value of 3 counts
      /// as finalized, 2 does not.
      /// </summary>
      private const Int32 FINALIZA = 3;
      private const Int32 EDITA = 2;
      /// <summary>
      /// Bit value from the OPCIONES parameter, or "" when it is absent. Configuracion reads it to
      /// decide which buttons are enabled.
      /// </summary>
      String sOpciones;
      /// <summary>
      /// The Modo request parameter. In btnAceptar_Click "I" inserts, "U" updates, and any other
      /// value is rejected.
      /// </summary>
      String sModo;
      private Motor Motor;
      protected Label lblMensajes;
      protected Button btnAceptar;
      protected TextBox txtEmpleado;
      protected Button btnCodResponsable;
      protected TextBox txtCodResponsable;
      protected TextBox txtPrograma;
      protected TextBox txtNumeroNiveles;
      protected TextBox txtIntensidad;
      protected DropDownList ddlCodMedidaTiempo;
      protected Label Label1;
      protected Label lblActualizaHojaVida;
      protected DropDownList ddlCodModalidadAcademica;
      protected DropDownList ddlCodAreaConocimiento;
      protected TextBox txtCodInstitucion;
      protected Button btnCodInstitucion;
      protected TextBox txtInstitucion;
      protected CheckBox chkAcreditado;
      protected CheckBox chkActualizaHojaVida;
      protected DropDownList ddlEstado;
      protected TextBox txtCodIcfes;
      protected TextBox txtCodPrograma;
      protected CheckBox chkConfirmacion;
      /// <summary>
      /// Created in ProgramaUC_Init and used to turn a responsible code into an employee name, both
      /// when loading and when the code changes.
      /// </summary>
      private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
      protected FiltroEstandarUC FiltroEstandarUC1;
      #endregion

      private void Page_Load(System.Object sender, System.EventArgs e)
      {
         // Both values are read on every request, postbacks included, because instance fields do
         // not survive between requests.
         sModo = Page.Request.Params["Modo"];
         sOpciones = !string.IsNullOrWhiteSpace(Page.Request.Params["OPCIONES"]) ? Page.Request.Params["OPCIONES"] : string.Empty;

         Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
         // Client-side search buttons fill the code and name boxes of the responsible employee and
         // of the institution.
         btnCodResponsable.Attributes.Add("onclick", BuscarBSJs.BuscarEmpleado_VIPPIl("", txtCodResponsable.ClientID, txtEmpleado.ClientID));
         btnCodInstitucion.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarInstitucionIl("",
                                               txtCodInstitucion.ClientID, txtInstitucion.ClientID));
         Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

         // Lists are bound only once. Later postbacks restore their items and selections from view
         // state, and binding them again would lose the user's choices.
         if (!Page.IsPostBack)
         {
            AreaConocimientoLsSel oAreaConocimientoLsSel = new AreaConocimientoLsSel(Motor, false);
            oAreaConocimientoLsSel.CargarDatos();
            ddlCodAreaConocimiento.DataSource = oAreaConocimientoLsSel.DataSource;
            ddlCodAreaConocimiento.DataTextField = oAreaConocimientoLsSel.DataTextField;
            ddlCodAreaConocimiento.DataValueField = oAreaConocimientoLsSel.DataValueField;
            ddlCodAreaConocimiento.DataBind();

            MedidaTiempoLsSel oMedidaTiempoLsSel = new MedidaTiempoLsSel(Motor, false);
            oMedidaTiempoLsSel.CargarDatos();
            ddlCodMedidaTiempo.DataSource = oMedidaTiempoLsSel.DataSource;
            ddlCodMedidaTiempo.DataTextField = oMedidaTiempoLsSel.DataTextField;
            ddlCodMedidaTiempo.DataValueField = oMedidaTiempoLsSel.DataValueField;
            ddlCodMedidaTiempo.DataBind();

            ModalidadAcademicaLsSel oModalidadAcademicaLsSel = new ModalidadAcademicaLsSel(Motor, false);
            oModalidadAcademicaLsSel.CargarDatos();
            ddlCodModalidadAcademica.DataSource = oModalidadAcademicaLsSel.DataSource;
            ddlCodModalidadAcademica.DataTextField = oModalidadAcademicaLsSel.DataTextField;
            ddlCodModalidadAcademica.DataValueField = oModalidadAcademicaLsSel.DataValueField;
            ddlCodModalidadAcademica.DataBind();

            ActividadEstadoLsSel oActividadEstadoLsSel = new ActividadEstadoLsSel(Motor, false);
            oActividadEstadoLsSel.CargarDatos();
            ddlEstado.DataSource = oActividadEstadoLsSel.DataSource;
            ddlEstado.DataTextField = oActividadEstadoLsSel.DataTextField;
            ddlEstado.DataValueField = oActividadEstadoLsSel.DataValueField;
            ddlEstado.DataBind();

            // In update mode the record is loaded once. A finalized OPCIONES value only raises a
            // warning here; saving is then refused by the ProgramaFinalizado check in
            // btnAceptar_Click.
            if (sModo == "U")
            {
               // sOpciones is passed in, but CargarDatos replaces its argument with CODPROGRAMA
               // before using it.
               CargarDatos(Decimal.Parse(sOpciones));
                  
               if ((Int32.Parse(sOpciones) & FINALIZA) == FINALIZA)
               {
                  MostrarMensajes(
                     "Este Registro no se puede Editar, El Estado del Programa no lo permite",
                     ExcepcionTipo.Advertencia);
               }
            }
         }
      }

      protected override void OnInit(EventArgs e)
      {
         // Handlers must be attached before base.OnInit raises Init, or ProgramaUC_Init would not
         // run and Motor would be null.
         InitializeComponent();
         base.OnInit(e);
      }

      private void InitializeComponent()
      {
         this.txtCodInstitucion.TextChanged += new System.EventHandler(this.txtCodInstitucion_TextChanged);
         this.ddlEstado.SelectedIndexChanged += new System.EventHandler(this.ddlEstado_SelectedIndexChanged);
         this.txtCodResponsable.TextChanged += new System.EventHandler(this.txtCodResponsable_TextChanged);
         this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
         this.Load += new System.EventHandler(this.Page_Load);
         this.Init += new System.EventHandler(this.ProgramaUC_Init);
      }

      #region Eventos
      /// <summary>
      /// Reads the key from the CODPROGRAMA request parameter, overwriting dConsecutivo, and needs
      /// exactly one matching row. Any other count throws and, like every error here, ends up as
      /// text in lblMensajes.
      /// </summary>
      private void CargarDatos(Decimal dConsecutivo)
      {
         try
         {
            using (ProgramaBD oProgramaBD = new ProgramaBD(Motor))
            {
               dConsecutivo = Decimal.Parse(Page.Request.Params["CODPROGRAMA"]);
               oProgramaBD.Seleccionar(dConsecutivo);

               ProgramaDs.Programa_TBSDataTable oData = (ProgramaDs.Programa_TBSDataTable)oProgramaBD.DataSource;

               if (oData.Rows.Count == 1)
               {
                  ProgramaDs.Programa_TBSRow oRow = (ProgramaDs.Programa_TBSRow)oData.Rows[0];

                  txtCodPrograma.Text = dConsecutivo.ToString();
                  txtCodInstitucion.Text = oRow.CodInstitucion.ToString();
                  txtInstitucion.Text = oProgramaBD.ValidaInstitucion(Decimal.Parse(txtCodInstitucion.Text));
                  // FindByValue returns null for a code missing from the list, and IndexOf then
                  // gives -1. Setting SelectedIndex to -1 clears the selection instead of
                  // throwing.
                  ddlCodAreaConocimiento.SelectedIndex = ddlCodAreaConocimiento.Items.IndexOf(ddlCodAreaConocimiento.Items.FindByValue(oRow.CodAreaConocimiento.ToString()));
                  ddlCodMedidaTiempo.SelectedIndex = ddlCodMedidaTiempo.Items.IndexOf(ddlCodMedidaTiempo.Items.FindByValue(oRow.CodMedidaTiempo.ToString()));
                  ddlCodModalidadAcademica.SelectedIndex = ddlCodModalidadAcademica.Items.IndexOf(ddlCodModalidadAcademica.Items.FindByValue(oRow.CodModalidadAcademica.ToString()));
                  txtPrograma.Text = oRow.Programa;
                  txtNumeroNiveles.Text = oRow.NumeroNiveles.ToString();
                  txtIntensidad.Text = oRow.Intensidad.ToString();
                  // Acreditado is checked only for "1" and ActualizaHojaVida only for "S". These
                  // are the same values btnAceptar_Click writes back.
                  if (oRow.Acreditado == "1")
                     chkAcreditado.Checked = true;
                  else
                     chkAcreditado.Checked = false;

                  if (oRow.ActualizaHojaVida == "S")
                     chkActualizaHojaVida.Checked = true;
                  else
                     chkActualizaHojaVida.Checked = false;

                  ddlEstado.SelectedIndex = ddlEstado.Items.IndexOf(ddlEstado.Items.FindByValue(oRow.Estado.ToString()));
                  // States "F" and "C" lock the list. Enabled is kept in view state, so on
                  // postback btnAceptar_Click still sees it disabled and refuses to save.
                  if (ddlEstado.SelectedValue == "F" || ddlEstado.SelectedValue == "C")
                  {
                     ddlEstado.Enabled = false;
                  }
                  // Optional columns are copied only when not null, so empty boxes mean no value.
                  // The employee name needs bsBuscarDescripcionEmpleado, which is created in Init.
                  if (!oRow.IsCodIcfesNull()) txtCodIcfes.Text = oRow.CodIcfes.ToString();

                  if (!oRow.IsCodResponsableNull())
                  {
                     txtCodResponsable.Text = oRow.CodResponsable.ToString();
                     txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodResponsable.Text);
                  }
               }
               else
               {
                  throw new ApplicationException("No se puede editar. Registros leidos=" + oData.Rows.Count.ToString());
               }
            }
         }
         catch (Exception ex)
         {
            UtilHG.EventoCatch(ex);
            lblMensajes.Text = ex.Message;
         }
      }

      /// <summary>
      /// Each rule throws ApplicationException at the first failure, in this order: a numeric
      /// institution, non-empty lists, a program name, numeric levels and intensity, and a state
      /// other than "Z". Then come numeric ICFES and responsible codes when given, a resolved
      /// employee name, the ticked box when it is visible, and an enabled state list. The catch
      /// shows the message in lblMensajes and nothing is written.
      /// </summary>
      private void btnAceptar_Click(object sender, System.EventArgs e)
      {
         try
         {
            String sMensaje = "";
            // Control de errores

            // Validar Codigos.
            if (!Validar.EsNumero(txtCodInstitucion.Text))
               throw new ApplicationException("La Institucion no es Valida");
            // Campos requeridos
            if (ddlCodAreaConocimiento.Items.Count == 0)
               throw new ApplicationException("Debe escoger un Area de Conocimiento");
            if (ddlCodMedidaTiempo.Items.Count == 0)
               throw new ApplicationException("Debe escoger una Medida de Tiempo");
            if (ddlCodModalidadAcademica.Items.Count == 0)
               throw new ApplicationException("Debe escoger una Modalidad Académica");
            if (txtPrograma.Text == "")
               throw new ApplicationException("Debe especificar un nombre para el Programa");
            if (!Validar.EsNumero(txtNumeroNiveles.Text))
               throw new ApplicationException("El Número de Niveles es Requerido");
            if (!Validar.EsNumero(txtIntensidad.Text))
               throw new ApplicationException("La intensidad es un dato Requerido");

            if (ddlEstado.Items.Count == 0 || ddlEstado.SelectedValue.Equals("Z"))
               throw new ApplicationException("Debe indicar un Estado");

            // datos tipo numerico
            if (txtCodIcfes.Text != "" && !Validar.EsNumero(txtCodIcfes.Text))
               throw new ApplicationException("El Codigo debe ser Numerico");

            // Validar Pk
            if (txtCodResponsable.Text != "" && !Validar.EsNumero(txtCodResponsable.Text))
               throw new ApplicationException("El Código del Responsable no es válido");

            // txtEmpleado is filled by txtCodResponsable_TextChanged or by the client search. A
            // code that never resolved leaves it empty and is rejected here.
            if (txtCodResponsable.Text != "" && txtEmpleado.Text == "")
               throw new ApplicationException("El Responsable no esta registrado como Empleado");
            
            // The box is visible only after ddlEstado_SelectedIndexChanged has picked a state with
            // both FINALIZA bits, so a finalizing state needs an explicit tick.
            if (chkConfirmacion.Visible && !chkConfirmacion.Checked)
               throw new ApplicationException("Es necesario la Confirmacion de la Seleccion de Estado");

            if (!ddlEstado.Enabled)
               throw new ApplicationException("No es posible hacer cambios en el programa por que su estado es " + ddlEstado.SelectedItem.Text);

            if (sMensaje == "")
            {
               Decimal consecutivo = 0;
               // Optional values default to DBNull.Value, so an empty ICFES or responsible code is
               // stored as null rather than 0.
               Object oCodIcfes = DBNull.Value;
               Object oResponsable = DBNull.Value;

               using (ProgramaPrc oProgramaPrc = new ProgramaPrc(Motor))
               {
                  if (txtCodIcfes.Text != "") oCodIcfes = Decimal.Parse(txtCodIcfes.Text);
                  if (txtCodResponsable.Text != "") oResponsable = Decimal.Parse(txtCodResponsable.Text);

                  if (sModo == "I")
                  {
                     // The new key comes from the Programa_TBS sequence, not from the form;
                     // txtCodPrograma plays no part in an insert.
                     consecutivo = Decimal.Parse(Motor.ValorSecuencia("Programa_TBS").ToString());
                     oProgramaPrc.Insertar(consecutivo,
                                           Decimal.Parse(txtCodInstitucion.Text),
                                           Decimal.Parse(ddlCodAreaConocimiento.SelectedItem.Value),
                                           Decimal.Parse(ddlCodMedidaTiempo.SelectedItem.Value),
                                           ddlCodModalidadAcademica.SelectedItem.Value.ToString(),
                                           txtPrograma.Text,
                                           Decimal.Parse(txtNumeroNiveles.Text),
                                           Decimal.Parse(txtIntensidad.Text),
                                           chkAcreditado.Checked ? "1" : "0",
                                           chkActualizaHojaVida.Checked ? "S" : "N",
                                           ddlEstado.SelectedItem.Value.ToString(),
                                           oCodIcfes, oResponsable);

                     RedireccionDesdeCRUD(null, null, "S", null, null);
                  }
                  else if(sModo == "U")
                  {
                     // The stored state is checked again right before updating. A program already
                     // finalized in the database is therefore refused even if the page was opened
                     // without a finalizing OPCIONES value.
                     if (ProgramaFinalizado(Decimal.Parse(txtCodPrograma.Text)))
                        throw new ApplicationException("Este Registro no se puede Editar, El Estado del Programa no lo permite");

                     oProgramaPrc.Actualizar(Decimal.Parse(txtCodPrograma.Text),
                                           Decimal.Parse(txtCodInstitucion.Text),
                                           Decimal.Parse(ddlCodAreaConocimiento.SelectedItem.Value),
                                           Decimal.Parse(ddlCodMedidaTiempo.SelectedItem.Value),
                                           ddlCodModalidadAcademica.SelectedItem.Value.ToString(),
                                           txtPrograma.Text,
                                           Decimal.Parse(txtNumeroNiveles.Text),
                                           Decimal.Parse(txtIntensidad.Text),
                                           chkAcreditado.Checked ? "1" : "0",
                                           chkActualizaHojaVida.Checked ? "S" : "N",
                                           ddlEstado.SelectedItem.Value.ToString(),
                                           oCodIcfes, oResponsable);

                     RedireccionDesdeCRUD(null, null, "S", null, null);
                  }
                  else
                     throw new ApplicationException("Falta parametro Modo. Consulte con su proveedor del programa");
               }
            }
            else
            {
               lblMensajes.Text = sMensaje;
            }
         }
         catch (Exception ex)
         {
            UtilHG.EventoCatch(ex);
            lblMensajes.Text = ex.Message;
         }
      }

      private void ProgramaUC_Init(System.Object sender, System.EventArgs e)
      {
         // Both objects must exist before Page_Load, because CargarDatos and the text-change
         // lookups use them.
         Motor = new Motor((Certificado)Page.Session["Certificado"]);
         bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
      }

      /// <summary>
      /// Clears the name and message first, then looks up the name only for a numeric code. An
      /// empty code is allowed and leaves the name blank. "12a" throws the invalid-code message,
      /// and "12" with no match throws "El Responsable no existe"; either message lands in
      /// lblMensajes.
      /// </summary>
      private void txtCodResponsable_TextChanged(object sender, System.EventArgs e)
      {
         try
         {
            String sDescripcion = "";
            if (txtCodResponsable.Text != "" && Validar.EsNumero(txtCodResponsable.Text))
               sDescripcion = bsBuscarDescripcionEmpleado.Valor(txtCodResponsable.Text);
            lblMensajes.Text = "";
            txtEmpleado.Text = "";

            String sMensaje = "";
            if (txtCodResponsable.Text != "" && !Validar.EsNumero(txtCodResponsable.Text))
               throw new ApplicationException("El Código del Responsable no es válido");
            
            if (sMensaje == "" && txtCodResponsable.Text != "")
            {
               if (sDescripcion == "")
                  throw new ApplicationException("El Responsable no existe");
               
               txtEmpleado.Text = sDescripcion;
            }
         }
         catch (Exception ex)
         {
            UtilHG.EventoCatch(ex);
            lblMensajes.Text = ex.Message;
         }
      }

      /// <summary>
      /// Same pattern as the responsible lookup, except that an empty code is also reported as
      /// invalid here.
      /// </summary>
      private void txtCodInstitucion_TextChanged(object sender, System.EventArgs e)
      {
         try
         {
            String sDescripcion = "";
            using (ActividadBD oActividadBD = new ActividadBD(Motor))
            {
               if (txtCodInstitucion.Text != "" && Validar.EsNumero(txtCodInstitucion.Text))
                  sDescripcion = oActividadBD.ValidaInstitucion(Decimal.Parse(txtCodInstitucion.Text));
            }
            lblMensajes.Text = "";
            txtInstitucion.Text = "";

            String sMensaje = "";
            if (txtCodInstitucion.Text == "" || !Validar.EsNumero(txtCodInstitucion.Text))
               throw new ApplicationException("El Código de la Institucion no es válido");
            
            if (sMensaje == "" && txtCodInstitucion.Text != "")
            {
               if (sDescripcion == "")
                  throw new ApplicationException("La Institucion no existe");
               
               txtInstitucion.Text = sDescripcion;
            }
         }
         catch (Exception ex)
         {
            UtilHG.EventoCatch(ex);
            lblMensajes.Text = ex.Message;
         }
      }

      /// <summary>
      /// OpcionEstado maps the chosen state code to bit flags. With both FINALIZA bits the
      /// confirmation box appears. Otherwise it is hidden and unticked, so a tick given for an
      /// earlier finalizing choice does not carry over to btnAceptar_Click.
      /// </summary>
      private void ddlEstado_SelectedIndexChanged(object sender, System.EventArgs e)
      {
         lblMensajes.Text = "";
         try
         {
            using (CursoCapacitacionBD oCursoCapacitacionBD = new CursoCapacitacionBD(Motor))
            {
               if ((oCursoCapacitacionBD.OpcionEstado(ddlEstado.SelectedValue.ToString()) & FINALIZA) == FINALIZA)
                  chkConfirmacion.Visible = true;
               else
               {
                  chkConfirmacion.Visible = false;
                  chkConfirmacion.Checked = false;
               }
            }
         }
         catch (Exception ex)
         {
            UtilHG.EventoCatch(ex);
            lblMensajes.Text = ex.Message;
         }
      }
      #endregion
      #region Metodos de Navegación

      /// <summary>
      /// With an OPCIONES value holding both FINALIZA bits, for example 3, the first two buttons
      /// are turned off and the last two stay on. With 1, 2 or no value, all four are on.
      /// </summary>
      public override void Configuracion()
      {
         if (!string.IsNullOrWhiteSpace(sOpciones))
            ConfigurarBotones(((Int32.Parse(sOpciones) & FINALIZA) == FINALIZA) ? false : true, ((Int32.Parse(sOpciones) & FINALIZA) == FINALIZA) ? false : true, true, true);
         else
            ConfigurarBotones(true, true, true, true);
      }

      /// <summary>
      /// Takes the key from the CODPROGRAMA request parameter rather than from
      /// ParametrosReservados. The finalized check runs outside the try, so its exceptions,
      /// including a row count other than one, are not turned into label messages. A successful
      /// delete redirects with "D".
      /// </summary>
      public override void Eliminar(Dictionary<string, string> ParametrosReservados)
      {
         // Valida si el estado del programa permite la elimnación del mismo
         if (ProgramaFinalizado(Decimal.Parse(Page.Request.Params["CODPROGRAMA"])))
         {
            MostrarMensajes("Este Registro no se puede Eliminar, El Estado del Programa no lo permite", ExcepcionTipo.Aplicacion);
         }
         else
         {
            try
            {
               String sCodigo = Page.Request.Params["CODPROGRAMA"];
               using (ProgramaPrc oProgramaPrc = new ProgramaPrc(Motor))
               {
                  oProgramaPrc.Borrar(Decimal.Parse(sCodigo));
                  RedireccionDesdeCRUD(null, null, "S", "D", null);
               }
            }
            catch (ApplicationException ex)
            {
               lblMensajes.Text = ex.Message;
            }
            catch (Exception ex)
            {
               lblMensajes.Text =  UtilHGPrc.EventoCatch(Motor, ex, "BS", "ProgramaUC");
            }
         }
      }

      // Indica si el estado registrado del programa corresponde a un estado finalizado
      private Boolean ProgramaFinalizado(Decimal dCodPrograma)
      {
         // Requires exactly one stored row, throwing otherwise. It returns true only when
         // OpcionEstado of that row's state has both FINALIZA bits, and btnAceptar_Click and
         // Eliminar both rely on it.
         using (ProgramaBD oProgramaBD = new ProgramaBD(Motor))
         {
            oProgramaBD.Seleccionar(dCodPrograma);
            ProgramaDs.Programa_TBSDataTable oData = (ProgramaDs.Programa_TBSDataTable)oProgramaBD.DataSource;
            if (oData.Rows.Count != 1)
               throw new ApplicationException("Registros leidos=" + oData.Rows.Count.ToString());

            ProgramaDs.Programa_TBSRow oRow = (ProgramaDs.Programa_TBSRow)oData.Rows[0];
            using (CursoCapacitacionBD oCursoCapacitacionBD = new CursoCapacitacionBD(Motor))
            {
               return (oCursoCapacitacionBD.OpcionEstado(oRow.Estado.ToString()) & FINALIZA) == FINALIZA;
            }
         }
      }
      #endregion
   }
}
