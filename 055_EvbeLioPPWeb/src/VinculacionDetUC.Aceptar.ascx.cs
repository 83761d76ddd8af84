/*
 * Saves one employment-detail record from the form when the accept button is pressed. The handler
 * first validates the form. It then turns each optional text box or drop-down into either a typed
 * value or DBNull.Value, and inserts (mode "I") or updates (mode "U") the record through
 * VinculacionDetBD. Around that write it runs optional steps, each switched on by a configuration
 * value read through Motor: LDAP user update, a reliquidation novelty check, a closing-schedule
 * check, a multi-entity contract-type check against other databases, occurrence features,
 * dependency assignment, pension raise rows and confirmation through Confirmar. It shares state
 * through fields of the partial class (sModo, sOrigen, oDetOrigen, Confirmado, ObsAumento) and
 * through Session["VinculacionDet"] and Session["Confirmado"]. Errors end up in lblMensajes, and a
 * successful save usually ends in a redirect chosen by sOrigen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;

using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EVROLIN.HG.Proceso;
using EvbeLio.GE.BD;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.CL.Modelo;
using Newtonsoft.Json;
using EvbeLio.EO.Proceso;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;

namespace EvbeLio.PP.Web
{
    public partial class VinculacionDetUC : IUserControl
    {



        /// <summary>
        /// Runs in three stages: form validation, which returns early on failure; building every
        /// column value; and, only if no message was raised, the database write plus its follow-up
        /// steps inside an inner try. The outer try/finally exists only so oBD is disposed on every
        /// path.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            string mensaje = "";
            bool noconfirmado = false;
            // asc becomes true only in insert mode, just before Confirmar.Ejecutar. The catch
            // blocks at the end read it to decide whether to disable the button and navigate away
            // or only show the message.
            bool asc = false;
            // Filled through the out parameter of ValidarCronograma and compared against the
            // entered liquidation start date to decide whether anything is saved.
            DateTime fechaIniLiqOpt = default(DateTime);
            // Declared here because both branches of the reference-panel block must assign them
            // before they reach Insertar or Actualizar.
            object numVinculacionReferencias, vinculacionDetReferencias;
            try
            {
                // ValidaFormulario returns an empty string when the form is acceptable. Any other
                // text is thrown so it passes through EventoCatch, and the handler returns before
                // any database object is created.
                mensaje = ValidaFormulario();
                if (mensaje != "") throw new ApplicationException(mensaje);
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks do the same thing: they show the text returned by EventoCatch
                // and stop the handler.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, EnumProyecto.PP.ToString(), "VinculacionDetUC");
                return;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, EnumProyecto.PP.ToString(), "VinculacionDetUC");
                return;
            }

            // Created outside the try so the finally block can always dispose it. A
            // FormatException from the decimal.Parse calls below, before the inner try, is not
            // handled by this method's catch blocks; only that finally runs.
            VinculacionDetBD oBD = new VinculacionDetBD(Motor);
            try
            {
                // The duplicate check applies only to inserts and only to origins other than "5"
                // and "6". Because of short-circuiting, txtCodEmpleado is parsed only in insert
                // mode. Setting mensaje does not stop the value building below; it only skips the
                // write block and shows the message at the end.
                if (sModo == "I"
                    && oBD.VerificaFechaIni(decimal.Parse(txtCodEmpleado.Text), txtFechaInicial.Text) != ""
                    && (sOrigen != "5" && sOrigen != "6"))
                    mensaje = "Ya existe un registro con esa Fecha Inicial";
				
                object fechaFinLiq;
                DateTime fecha;
                // Same pattern for every optional date: blank or invalid text becomes DBNull.Value
                // so the column is stored as NULL. A valid date is normalised through
                // Fecha.ParseFecha and passed as a ToShortDateString string, which follows the
                // current culture's short date format.
                if (txtFechaFinalLiq.Text != "" && Validar.EsFecha(txtFechaFinalLiq.Text))
                {
                    fecha = Fecha.ParseFecha(txtFechaFinalLiq.Text);
                    fechaFinLiq = fecha.ToShortDateString();
                }
                else
                    fechaFinLiq = DBNull.Value;

                object fechaFinal;
                // Final validity date, following the same blank-or-invalid-to-NULL rule.
                if (txtFechaFinal.Text != "" && Validar.EsFecha(txtFechaFinal.Text))
                {
                    fecha = Fecha.ParseFecha(txtFechaFinal.Text);
                    fechaFinal = fecha.ToShortDateString();
                }
                else
                    fechaFinal = DBNull.Value;

                object fechaLiqRe;
                // Retroactive liquidation date, following the same blank-or-invalid-to-NULL rule.
                if (txtFechaLiqRetroActivo.Text != "" && Validar.EsFecha(txtFechaLiqRetroActivo.Text))
                {
                    fecha = Fecha.ParseFecha(txtFechaLiqRetroActivo.Text);
                    fechaLiqRe = fecha.ToShortDateString();
                }
                else
                    fechaLiqRe = DBNull.Value;

                object basicoEncargo;
                // The encargo base salary is passed as a decimal only when the text is present and
                // Validar.EsNumero accepts it; otherwise the column gets NULL.
                if (txtBasicoEncargo.Text != "" && Validar.EsNumero(txtBasicoEncargo.Text))
                    basicoEncargo = decimal.Parse(txtBasicoEncargo.Text);
                else
                    basicoEncargo = DBNull.Value;

                // The four payment-scheme codes stay NULL unless pnlEsquemaPago is visible. When
                // it is visible, each drop-down must hold a decimal-parsable value, or
                // decimal.Parse throws.
                object codAreaAcadEsqPago = DBNull.Value;
                object codAreaAcadTecEsqPago = DBNull.Value;
                object codNivelEducEsqPago = DBNull.Value;
                object codNivelDictaEsqPago = DBNull.Value;
                if (pnlEsquemaPago.Visible)
                {
                    codAreaAcadEsqPago = decimal.Parse(ddlCodAreaEducativa.SelectedItem.Value);
                    codAreaAcadTecEsqPago = decimal.Parse(ddlCodAreaEducativaTecnica.SelectedItem.Value);
                    codNivelEducEsqPago = decimal.Parse(ddlCodNivelEducacion.SelectedItem.Value);
                    codNivelDictaEsqPago = decimal.Parse(ddlCodNivelDicta.SelectedItem.Value);
                }

                object codActoAdministrativo;
                // An empty selected value in the administrative-act list means no act, so NULL is
                // stored instead of parsing.
                if (ddlCodActoAdministrativo.SelectedItem.Value != "")
                    codActoAdministrativo = decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value);
                else
                    codActoAdministrativo = DBNull.Value;
                object fechaActoAdministrativo;
                // Administrative act date, following the same blank-or-invalid-to-NULL rule as the
                // other dates.
                if (txtFechaActoAdministrativo.Text != "" && Validar.EsFecha(txtFechaActoAdministrativo.Text))
                {
                    fecha = Fecha.ParseFecha(txtFechaActoAdministrativo.Text);
                    fechaActoAdministrativo = fecha.ToShortDateString();
                }
                else
                    fechaActoAdministrativo = DBNull.Value;
                object codEncargo;

                // The encargo code is passed as raw text, not parsed, and becomes NULL when blank.
                if (txtCodEncargo.Text != "") codEncargo = txtCodEncargo.Text; else codEncargo = DBNull.Value;
                    //PENSIONADOS PRD-519
                object txtnumeroacto;
                // The act number is also kept as text and becomes NULL when blank.
                if (txtNumeroActoAdministrativo.Text != "") txtnumeroacto = txtNumeroActoAdministrativo.Text; else txtnumeroacto = DBNull.Value;

                object observacion;
                // The free-text observation becomes NULL when blank.
                if (txtObs.Text != "") observacion = txtObs.Text; else observacion = DBNull.Value;

                object codEmpleadoReferencias;
                // Reference data is used only when pnlReferencia is shown and a reference employee
                // code was typed. In every other case the code, vinculación and detail references
                // are all set to DBNull.Value together.
                if(pnlReferencia.Visible && txtRefCodEmpleado.Text != "")
                {
                    codEmpleadoReferencias = decimal.Parse(txtRefCodEmpleado.Text);
                    // The hidden fields keep the numbers loaded earlier for a reference employee.
                    // When the typed code still matches the stored one (ordinal,
                    // case-insensitive), those numbers are reused and no lookup is repeated.
                    if (hdRefCodEmpleado.Value.Equals(txtRefCodEmpleado.Text, StringComparison.OrdinalIgnoreCase))
                    {
                        // Copiar la informacion ya cargada en la ficha anterior no llamar nuevamente el SP
                        numVinculacionReferencias = hdRefNumVinculacion.Value;
                        vinculacionDetReferencias = hdRefVinculaciondet.Value;
                    }
                    else
                    {
                        // Si por algun motivo el empleado lo modificar llamar nuevamente al sp para sacar la informacion.
                        numVinculacionReferencias = oBD.VinculacionActual(decimal.Parse(txtRefCodEmpleado.Text), txtFechaInicial.Text);
                        // For a different employee, the current vinculación and detail are looked
                        // up as of the entered start date.
                        vinculacionDetReferencias = oBD.VinculacionDetActual(decimal.Parse(txtRefCodEmpleado.Text), txtFechaInicial.Text);
                        // Verificar si las vinculaciones estan activas en esa fecha pero inactivas en la fecha actual.
                        decimal numVinculacionReferenciasInactiva = oBD.VinculacionFechaInactiva(decimal.Parse(txtRefCodEmpleado.Text), txtFechaInicial.Text);
                        // The inactive-as-of-today variants are always fetched in this branch, but
                        // they are used only by the fallback below.
                        decimal vinculacionDetReferenciasInactiva = oBD.VinculacionDetFechaInactivo(decimal.Parse(txtRefCodEmpleado.Text), txtFechaInicial.Text);
                        // If either current lookup returned 0, each nonzero inactive value
                        // replaces its counterpart. Example: current num 0 and det 12, inactive
                        // num 7 and det 15 gives num 7 and det 15. Both lookups are parsed through
                        // ToString, so both must return decimal-parsable values.
                        if (decimal.Parse(numVinculacionReferencias.ToString()).Equals(0) || decimal.Parse(vinculacionDetReferencias.ToString()).Equals(0))
                        {
                            if (numVinculacionReferenciasInactiva != 0) numVinculacionReferencias = numVinculacionReferenciasInactiva;
                            if (vinculacionDetReferenciasInactiva != 0) vinculacionDetReferencias = vinculacionDetReferenciasInactiva;
                        }

                    }
                }
                else
                {
                    // si se ocultan estos campos se le asigna nulo.
                    codEmpleadoReferencias = numVinculacionReferencias = vinculacionDetReferencias = DBNull.Value;
                }
                object gradoEnc;
                // The encargo grade is NULL when the visible text equals ITEM_NINGUNO; otherwise
                // the selected value is passed as a string.
                if (ddlGradoEncargo.SelectedItem.Text != ITEM_NINGUNO) gradoEnc = ddlGradoEncargo.SelectedValue.ToString(); else gradoEnc = DBNull.Value;

                object codAreaAcadTecEsqPagoOtr;
                // The free-text "other" technical area becomes NULL when blank.
                if (txtOtraAreaEducativaTecnica.Text != "") codAreaAcadTecEsqPagoOtr = txtOtraAreaEducativaTecnica.Text; else codAreaAcadTecEsqPagoOtr = DBNull.Value;

                object codDependenciaEnc = DBNull.Value;
                // The encargo dependency and cost centre start as NULL and take the typed text
                // only when it is present.
                if (txtCodDependenciaEncargo.Text != "") codDependenciaEnc = txtCodDependenciaEncargo.Text;
                object codCentrocostoEnc = DBNull.Value;
                if (txtCodCentroCostoEncargo.Text != "") codCentrocostoEnc = txtCodCentroCostoEncargo.Text;
                // For historical records, oDetOrigen is replaced by the detail found for the
                // selected vinculación and date range, and an empty result becomes NULL. The same
                // field later goes into Insertar and into the origin "2" redirect URL.
                if (chkHistorico.Checked)
                {
                    oDetOrigen = oBD.BuscarVinculacionDetxHistoricos(decimal.Parse(ddlNumVinculacion.SelectedItem.Value), txtFechaInicial.Text, txtFechaFinal.Text);
                    if (oDetOrigen == "") oDetOrigen = DBNull.Value;
                }

                if (mensaje == "") // todo esta correcto confirmamos el registro en las diferentes bases de datos.
                {
                    // Failures from here on are handled by the two catch blocks at the end, which
                    // use asc to choose between simply showing the message and disabling the
                    // button and navigating away.
                    try
                    {
                        // The security accessor is stored in the oSeguridad field and is used here
                        // to read the LDAP switch.
                        oSeguridad = new SeguridadBD(Motor);

                        #region "LDAP"

                        // The LDAP update runs only when the C_ACTIVACION_LDAP security setting
                        // reads "S"; the default is "N".
                        if (oSeguridad.LeerConfiguracionSeguridad(C_ACTIVACION_LDAP, "N").Equals("S"))
                        {
                            string respuestaws = "";
                            string idusuarioldap = "";
                            string tipodocbd = "";

                            // The LDAP user id and document type are read inside a using block, so
                            // the EmpleadoBD object is disposed before the LDAP call is made.
                            using (EmpleadoBD oBDEmpleado = new EmpleadoBD(Motor)) {
                                
                                idusuarioldap = oBDEmpleado.IdUsuarioLDAP(decimal.Parse(txtCodEmpleado.Text));
                                tipodocbd = oBDEmpleado.TipoDocEmpleado(decimal.Parse(txtCodEmpleado.Text));
                            }
                            using (CargarUsuarioLdapPrc oPrcLdap = new CargarUsuarioLdapPrc(Motor))
                            {
                                // Sends the LDAP id, the company position text, the city code and
                                // the document type. The reply is kept in respuestaws and not
                                // checked further by this handler.
                                respuestaws = oPrcLdap.ActualizaUsuarioLDAP(idusuarioldap, txtCargoEmpresa.Text, DBNull.Value, txtCodCiudadUbicacionLaboral.Text, tipodocbd, 1);
                            }
                        }

                        #endregion

                        // This process object lives for the rest of the write. The schedule check
                        // and the reliquidation novelty insert both go through it.
                        using (VinculacionDetPrc oPrcVinDetC = new VinculacionDetPrc(Motor))
                        {
                            #region [Reliquidación - Validar novedad]
                            // Reliquidation is allowed only when the selected novelty code occurs
                            // in the text of configuration 6507 (default "17"). The test is a
                            // substring Contains on that text, not a match on a parsed list.
                            if (chkReliq.Checked && !Motor.LeerConfiguracion(6507, "17").ToString().Contains(ddlCodVinculacionNovedad.SelectedValue))
                                throw new ApplicationException("Este tipo de novedad no es válida para ingresarla como reliquidación.");
                            #endregion [Reliquidación - Validar novedad]
                            //VALIDAR CRONOGRAMA SERVICIO DE CIERRE
                            oPrcVinDetC.ValidarCronograma(sOrigen, chkNoConfirmado.Checked, noconfirmado, Fecha.ParseFecha(txtFechaInicialLiq.Text), decimal.Parse(ddlCodFrecuencia.SelectedValue), out fechaIniLiqOpt);

                            // ValidarCronograma returns the earliest allowed liquidation start
                            // through fechaIniLiqOpt. When that date differs from the entered one,
                            // only an alert is scheduled, nothing is written, and no redirect
                            // happens.
                            if (fechaIniLiqOpt != Fecha.ParseFecha(txtFechaInicialLiq.Text))

                            {
                                // The alert text is built by concatenation, and the suggested date
                                // is formatted with ToShortDateString.
                                string strcode = "<script> alert('No hay un cronograma vigente para este tipo de novedad. Fecha inicial de liquidacion invalida. Debe ingresar una fecha igual o mayor a " + fechaIniLiqOpt.ToShortDateString() + "'); </script>";

                                // The script is registered under the key "Ventana", so it runs in
                                // the browser when the page is rendered after this postback.
                                Page.RegisterStartupScript("Ventana", strcode);

                            }
                            else
                            {
                                // Insert branch: computes a new detail number, runs the pre-insert
                                // checks, inserts, then confirms and redirects.
                                if (sModo == "I")
                                {
                                    
                                    if (!chkHistorico.Checked)
                                    {
                                        // The scheme check is skipped for historical records.
                                        ValidarEsquema(decimal.Parse(ddlNumVinculacion.SelectedItem.Value), decimal.Parse(ddlCodEsquema.SelectedItem.Value));                                            
                                    }

                                    // The new detail number is derived from the selected
                                    // vinculación. When ObtieneVinculacionReal returns 0,
                                    // vinculacionReal falls back to that new number.
                                    decimal vinculacionDet = oBD.CalculaVinculacionDet(decimal.Parse(ddlNumVinculacion.SelectedItem.Value));
                                    decimal vinculacionReal = oBD.ObtieneVinculacionReal(decimal.Parse(ddlNumVinculacion.SelectedItem.Value));
                                    if (vinculacionReal == 0)
                                        vinculacionReal = vinculacionDet;
                                    //esta auxiliar me ayuda a tapar el registro para evitar modificaciones posteriores
                                    decimal registroConfirmado = 1;
                                    // Origin "N" is turned into "1" before it reaches
                                    // decimal.Parse(sOrigen) in Insertar and before the redirect
                                    // checks, which test for "1".
                                    if (sOrigen == "N") sOrigen = "1";
                                    // Every insert stores registroConfirmado as 4, because the
                                    // value of 1 above is overwritten here unconditionally.
                                    registroConfirmado = 4;
                                    // FechaFinFrecuencia_TCL returns text that DateTime.Parse must
                                    // accept. When that frequency end falls before the entered
                                    // start date, noconfirmado is set.
                                    if (DateTime.Parse(oBD.FechaFinFrecuencia_TCL(decimal.Parse(ddlCodFrecuencia.SelectedItem.Value))) < Fecha.ParseFecha(txtFechaInicial.Text))
                                        noconfirmado = true;

                                    // Validar si el origen viene por portabilidad para cambiar el origen y asi evitar la sanción PILA.
                                    bool esPortabilidad = hdEsPortabilidad.Value.Equals("1");
                                    // The comparison ignores case. Once the origin is "8", the
                                    // later origin "6" branches (EjecutarHistoricos and the origin
                                    // "6" redirect) no longer apply, and esPortabilidad shows
                                    // pnlMensajePie instead of redirecting.
                                    if (esPortabilidad && string.Compare(sOrigen, "6", true) == 0)
                                        sOrigen = "8";

                                    // Occurrence handling runs before the insert, using the new
                                    // detail number; fechaFinal may be DBNull.Value.
                                    GestionarOcurrencia(txtCodOcurrencia.Text, txtCodOcurrenciaRef.Text, System.Convert.ToDecimal(ddlNumVinculacion.SelectedValue),
                                        vinculacionDet, System.Convert.ToDecimal(ddlCodSituacionLaboral.SelectedValue),
                                        System.Convert.ToDecimal(ddlCodNivelContratacion.SelectedValue), System.Convert.ToDecimal(ddlCodVinculacionNovedad.SelectedValue),
                                        Fecha.ParseFecha(txtFechaInicial.Text), fechaFinal, oBD);

                                    // The multi-entity contract-type check runs only when the
                                    // scheme is listed under alias IXDEDOR_DESQU and configuration
                                    // 6424 is "S". The scalar defaults to "0" when no row exists.
                                    var cambiotipodescarteporvigenciafiscal = Motor.LeerEscalar(string.Format("SELECT " + Motor.Sql.ConvNumber("1") + " FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'IXDEDOR_DESQU' AND CODENTRADA = " + Motor.Sql.Numero(ddlCodEsquema.SelectedItem.Value) + ""), "0").ToString();

                                    // The alias lookup above always runs, but the multi-entity
                                    // check needs both the scalar "1" and configuration 6424 set
                                    // to "S".
                                    if (cambiotipodescarteporvigenciafiscal.Equals("1") && Motor.LeerConfiguracion(6424, "N").Equals("S"))
                                    {
                                        // The exception list is read from alias EXCEPMULTIENTID,
                                        // and each comma-separated part is parsed as a decimal.
                                        // For example "3,7" becomes {3, 7}, while the default "-1"
                                        // becomes {-1}. A blank or non-numeric part throws
                                        // FormatException.
                                        var multientidadesExcepcion = Motor.LeerEscalar(string.Format("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("EXCEPMULTIENTID") + " AND CODENTRADA = " + Motor.Sql.Cadena("S")),"-1");
                                        decimal[] arrayMultientidadesExcepcion =  multientidadesExcepcion.ToString().Split(',').Select(o => decimal.Parse(o)).ToArray();

                                        // Reused and overwritten for each entity; only the copies
                                        // added to otrasNominasActivas matter after the loop.
                                        EmpleadoEntidadActiva vinculacionActiva = new EmpleadoEntidadActiva();
                                        List<Entidad_MH> entidades;
                                        List<Conexion_MH> conexiones;
                                        using (var ValidarMultientidadPrc = new ValidarMultientidadPrc(Motor))
                                        {
                                            // Entities and connections are loaded once through the
                                            // main Motor, before the loop that opens one local
                                            // engine per entity.
                                            entidades = ValidarMultientidadPrc.CargarEntidades();
                                            conexiones = ValidarMultientidadPrc.CargarConexiones();
                                        }

                                        var llave = "CLAVE_DESENCRIPTACION";
                                        List<EmpleadoEntidadActiva> otrasNominasActivas = new List<EmpleadoEntidadActiva>();

                                        // Only entities whose USARAPI is not "S" are visited, each
                                        // through its own database connection.
                                        foreach (var entidad in entidades.Where(x => x.USARAPI != "S"))
                                        {

                                            // An entity is skipped when it has no connection with
                                            // a matching CODCONEXION and ACTIVA "S".
                                            var conexion = conexiones.FirstOrDefault(x => x.CODCONEXION == entidad.CODCONEXION && x.ACTIVA == "S");
                                            if (conexion == null) continue;

                                            string sUsuario = conexion.USUARIOBD;
                                            // The stored database password is decrypted with the
                                            // key held in llave before the certificate is built.
                                            string sClave = EVROLIN.HG.BD.SeguridadBD.Desencriptar(conexion.CLAVEBD, llave);
                                            string sCadenaConexion = conexion.CADENACONEXION;
                                            // TIPOBD and PROVEEDORBD are converted to int and then
                                            // cast to the provider and database enums that the
                                            // certificate expects.
                                            int sTipoBD = Convert.ToInt32(conexion.TIPOBD);
                                            int sProvBD = Convert.ToInt32(conexion.PROVEEDORBD);

                                            var cert2 = new EVROLIN.HG.BD.Certificado(
                                                                        sUsuario, sClave, sCadenaConexion, (EnumProveedorBD)sProvBD, (EnumTipoBD)sTipoBD, conexion.CODCONEXION);

                                            // Each entity gets its own Motor built from that
                                            // certificate, with the user name copied from the main
                                            // engine's certificate.
                                            var MotorLocal = new Motor(cert2);
                                            MotorLocal.Certificado.Usuario = Motor.Certificado.Usuario;

                                            using (var ValidarMultientidadPrcLocal = new ValidarMultientidadPrc(MotorLocal))
                                            {
                                                //validacion local
                                                vinculacionActiva = ValidarMultientidadPrcLocal.VinculacionActiva(decimal.Parse(txtCodEmpleado.Text));

                                                if (vinculacionActiva != null)
                                                {
                                                    // The result is tagged with the entity code and name
                                                    // so each collected record shows where it came from.
                                                    vinculacionActiva.CODENTIDAD = entidad.CODENTIDAD;
                                                    vinculacionActiva.ENTIDAD = entidad.ENTIDAD;

                                                    // A record is collected when the connection differs
                                                    // from the current entity and its labour situation
                                                    // is not in the exception list. Otherwise (same
                                                    // entity, or an excepted situation) it is collected
                                                    // only if its NUMVINCULACION differs from the
                                                    // selected one. Example: current entity 2,
                                                    // connection 5, situation 4, list {-1} gives
                                                    // collected.
                                                    if (Motor.Certificado.Entidad != conexion.CODCONEXION && !arrayMultientidadesExcepcion.Contains(vinculacionActiva.CODSITUACIONLABORAL))
                                                    {
                                                        otrasNominasActivas.Add(vinculacionActiva);
                                                    }
                                                    else if (decimal.Parse(ddlNumVinculacion.SelectedItem.Value) != vinculacionActiva.NUMVINCULACION)
                                                    {
                                                        otrasNominasActivas.Add(vinculacionActiva);
                                                    }
                                                }
                                            }
                                        }
                                        // Alias CAMBIOTIPONOMCONF with entry "1" gives the novelty
                                        // code that turns on the contract-type rule. With the
                                        // default "-1", the rule runs only if the selected novelty
                                        // value is -1.
                                        var multinominatipocontrato = Motor.LeerEscalar(string.Format("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("CAMBIOTIPONOMCONF") + " AND CODENTRADA = " + Motor.Sql.Cadena("1") + ""), "-1");
										
										
										if (decimal.Parse(ddlCodVinculacionNovedad.SelectedItem.Value) == decimal.Parse(multinominatipocontrato.ToString()))
                                        {
                                            using (VinculacionDetPrc oPrcMultinomina = new VinculacionDetPrc(Motor))
                                            {
                                                // Takes the employee's records with TIPOREG 1,
                                                // newest FECHAINI first, so the first element is the
                                                // latest one.
                                                var vinculacionesMultinomina = oPrcMultinomina.SeleccionarModeloPorCodEmpleado(decimal.Parse(txtCodEmpleado.Text)).Where(x => x.TIPOREG == 1).OrderByDescending(x => x.FECHAINI);

                                                decimal multiNominaContTipo = -1;
                                                if (vinculacionesMultinomina.Any())
                                                {
                                                    // The latest record's contract level is mapped
                                                    // through alias TIPONOMBRAMISENTIDAD (default "0"),
                                                    // and the selected level must equal the mapped
                                                    // value. Example: previous level 3 mapped to 5 means
                                                    // only 5 is accepted.
                                                    multiNominaContTipo = vinculacionesMultinomina.FirstOrDefault().CODNIVELCONTRATACION;
                                                    var valortipocont = Motor.LeerEscalar(string.Format("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("TIPONOMBRAMISENTIDAD") + " AND CODENTRADA = " + Motor.Sql.Cadena(multiNominaContTipo.ToString()) + ""), "0");
                                                    if (decimal.Parse(ddlCodNivelContratacion.SelectedItem.Value) != decimal.Parse(valortipocont.ToString()))
                                                    {

                                                        throw new ApplicationException("Este tipo de novedad no es valida según el tipo de contrato anterior.");
                                                    }
                                                }

                                                
                                                // When other payrolls are active, the record with
                                                // the latest FECHAINGRESOEMPRESA is taken, and its
                                                // contract level is mapped through alias
                                                // TIPONOMBRAOTRENTIDAD with the same equality rule.
                                                if (otrasNominasActivas.Count > 0)
                                                {
                                                    decimal multiNominaOtrEntContTipo = otrasNominasActivas.OrderByDescending(x => x.FECHAINGRESOEMPRESA).FirstOrDefault().CODNIVELCONTRATACION;

                                                    var valortipocontOtro = Motor.LeerEscalar(string.Format("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("TIPONOMBRAOTRENTIDAD") + " AND CODENTRADA = " + Motor.Sql.Cadena(multiNominaOtrEntContTipo.ToString()) + ""), "0");
                                                    if (decimal.Parse(ddlCodNivelContratacion.SelectedItem.Value) != decimal.Parse(valortipocontOtro.ToString()))
                                                    {
                                                        // This ApplicationException, like the one above,
                                                        // reaches the first catch block. asc is still false
                                                        // at this point, so only the message is shown.
                                                        throw new ApplicationException("Este tipo de novedad no es valida según el tipo de contrato anterior.");
                                                    }

                                                }
                                            }
                                        }

                                    }

                                    // Both conditions must hold: configuration 9107 is "S", and
                                    // the text of configuration 8118 contains the selected scheme
                                    // code as a substring.
                                    if (Motor.LeerConfiguracion(9107, "N").Equals("S") && Motor.LeerConfiguracion(8118, "1").Contains(ddlCodEsquema.SelectedItem.Value))
                                    {
                                        using (VinculacionDetPrc oPrcVin = new VinculacionDetPrc(Motor))
                                        {
                                            string situacionesLicencia = Motor.LeerConfiguracion(9126, "0");
                                            // Configuration 9126 is a comma-separated list of
                                            // labour situations, with each entry trimmed. The
                                            // default "0" gives a one-item list.
                                            string[] arraySitLicLab = situacionesLicencia.Split(',').Select(x => x.Trim()).ToArray();

                                            bool guardarOcurrencia = true;
                                            // For a listed situation, occurrence features are
                                            // saved only if EncargadoPorTipoSituacionLaboral
                                            // returns false. That call is made only when both the
                                            // vinculación and the start date are non-blank;
                                            // otherwise the default of true stands.
                                            if (arraySitLicLab.Contains(ddlCodSituacionLaboral.SelectedValue.Trim()))
                                            {

                                                if (!string.IsNullOrWhiteSpace(ddlNumVinculacion.SelectedValue) && !string.IsNullOrWhiteSpace(txtFechaInicial.Text))
                                                    guardarOcurrencia = !oPrcVin.EncargadoPorTipoSituacionLaboral(Convert.ToDecimal(ddlNumVinculacion.SelectedValue), Convert.ToDateTime(txtFechaInicial.Text));
                                            }
                                            // The end date is passed as text only when one was
                                            // typed; otherwise null is passed.
                                            if (guardarOcurrencia)
                                                oPrcVin.GestionarCaracteristicaOcurrencia(Convert.ToString(txtFechaInicial.Text), Convert.ToDecimal(txtCodEmpleado.Text), Convert.ToDecimal(ddlNumVinculacion.SelectedItem.Value), ddlCodVinculacionNovedad.SelectedItem.Value, txtCodOcurrenciaRef.Text, chkProrroga.Checked, !string.IsNullOrWhiteSpace(txtFechaFinal.Text) ? fechaFinal.ToString() : null);
                                        }
                                    }
                                    // Writes the new row. It uses decimal.Parse on every required
                                    // field, the origin parsed as a decimal, DateTime.Now as the
                                    // creation date, and both oDetOrigen and oDetOrigen2. A blank
                                    // position code becomes 0.
                                    oBD.Insertar(decimal.Parse(txtCodEmpleado.Text), vinculacionDet, decimal.Parse(ddlNumVinculacion.SelectedItem.Value),
                                        Fecha.ParseFecha(txtFechaInicialLiq.Text), fechaFinLiq, fechaLiqRe, Fecha.ParseFecha(txtFechaInicial.Text), fechaFinal, decimal.Parse(ddlCodEsquema.SelectedItem.Value), txtCodCargoEmpresa.Text,
                                        decimal.Parse(ddlCodNivelContratacion.SelectedItem.Value), decimal.Parse(ddlCodFrecuencia.SelectedItem.Value), decimal.Parse(ddlCodDedicacionLaboral.SelectedItem.Value),
                                        txtCodCentroCosto.Text, decimal.Parse(txtBasico.Text), decimal.Parse(ddlCodTurno.SelectedItem.Value), decimal.Parse(ddlCodSituacionLaboral.SelectedItem.Value),
                                        codEncargo, basicoEncargo, decimal.Parse(ddlCodGrupoRiesgo.SelectedItem.Value), decimal.Parse(ddlCodSucursal.SelectedItem.Value),
                                        txtCodDependencia.Text, chkManejaPuntos.Checked ? "S" : "N", decimal.Parse(ddlCodVinculacionNovedad.SelectedItem.Value), decimal.Parse(ddlCodArea.SelectedItem.Value),
                                        decimal.Parse(txtCodCiudadUbicacionLaboral.Text),
                                        registroConfirmado, numVinculacionReferencias,
                                        vinculacionReal, vinculacionDetReferencias, codAreaAcadEsqPago,
                                        codAreaAcadTecEsqPago, codNivelEducEsqPago, codNivelDictaEsqPago,
                                        decimal.Parse(ddlCodVinculacionTipo.SelectedItem.Value), observacion, codActoAdministrativo, fechaActoAdministrativo, txtnumeroacto,
                                        DateTime.Now, Motor.Certificado.Usuario, decimal.Parse(txtHorasTrab.Text), decimal.Parse(sOrigen), oDetOrigen, oDetOrigen2, ddlGrado.SelectedItem.Value, gradoEnc,
                                        codAreaAcadTecEsqPagoOtr, codDependenciaEnc, codCentrocostoEnc, txtCodOcurrencia.Text, txtCodOcurrenciaRef.Text,
                                        txtCodPosicion.Text.ToString().Trim() != "" ? (decimal?)decimal.Parse(txtCodPosicion.Text): 0);

                                    if (Motor.LeerConfiguracion(6908, "N").Equals("S")) // Validar la configuración de Dependencia
                                    {
                                        // Runs after the insert, so the new detail already exists
                                        // when dependencies and functions are assigned.
                                        AsignacionDependenciasFunciones(decimal.Parse(ddlNumVinculacion.SelectedItem.Value));
                                    }

                                    if (chkReliq.Checked)
                                    {
                                        // The reliquidation period covers the whole liquidation
                                        // month. Example: a liquidation date on day 15 of a 31-day
                                        // month gives FECHAFIN on day 31 of that month, and in
                                        // February of a non-leap year it gives day 28.
                                        DateTime fechaIni = Convert.ToDateTime(txtFechaInicialLiq.Text);                                            
                                        fechaIni = new DateTime(fechaIni.Year, fechaIni.Month, 1);
                                        DateTime fcha = fechaIni.AddMonths(1).AddDays(-1);

                                        oPrcVinDetC.InsertarNovedadReliq(new NovReliquidacion_MCL()
                                        {
                                            NUMVINCULACION = decimal.Parse(ddlNumVinculacion.SelectedItem.Value),
                                            FECHAINI = Fecha.ParseFecha(txtFechaInicial.Text),
                                            FECHAFIN = fcha,
                                            FECHALIQUIDACION = Convert.ToDateTime(txtFechaInicialLiq.Text),
                                        });



                                    }
                                    // Origin "6" confirms through EjecutarHistoricos and never
                                    // sets asc, so its failures only show the message.
                                    if (sOrigen == "6")
                                    {
                                        using (Confirmar oPrcCon = new Confirmar(Motor))
                                        {
                                            oPrcCon.EjecutarHistoricos(decimal.Parse(ddlNumVinculacion.SelectedItem.Value), vinculacionDet);
                                        }

                                    }
                                    else
                                    {
                                        // asc is set before Ejecutar, so a failure in confirmation
                                        // or in any later step disables the button and navigates
                                        // away in the catch.
                                        if (chkNoConfirmado.Checked == false)
                                        {
                                            asc = true;

                                            using (Confirmar oPrcCon = new Confirmar(Motor))
                                            {
                                                oPrcCon.Ejecutar(decimal.Parse(ddlNumVinculacion.SelectedItem.Value), vinculacionDet);
                                            }

                                            if (chkAplicaOcurrencia.Checked)
                                            {
                                                // The code treats the returned 1900-01-01 value as
                                                // "no retirement date", and the retirement
                                                // occurrence is then skipped.
                                                DateTime fechaRetiroLiq = oBD.ObtenerFechaRetiroLiqConfirmado(decimal.Parse(ddlNumVinculacion.SelectedItem.Value));
                                                if (fechaRetiroLiq != new DateTime(1900, 1, 1))
                                                {
                                                    decimal codOcurrencia = 0;
                                                    // The occurrence code is taken from txtCodOcurrencia
                                                    // first and from the reference code second; a result
                                                    // of 0 means neither was given and nothing is
                                                    // recorded.
                                                    if (txtCodOcurrencia.Text != "") codOcurrencia = decimal.Parse(txtCodOcurrencia.Text);
                                                    else if (txtCodOcurrenciaRef.Text != "") codOcurrencia = decimal.Parse(txtCodOcurrenciaRef.Text);
                                                    if (codOcurrencia != 0)
                                                    {
                                                        using (OcurrenciaHistoriaPrc oPrcOcurrencia = new OcurrenciaHistoriaPrc(Motor))
                                                        {
                                                            oPrcOcurrencia.GestionarOcurrenciaRetiro(decimal.Parse(ddlNumVinculacion.SelectedItem.Value), fechaRetiroLiq, codOcurrencia);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Pension raise handling is switched on by configuration 6538.
                                    // ObsAumento is filled here first because both the insert and
                                    // the update paths below use it.
                                    if (Motor.LeerConfiguracion(6538, "N").Equals("S"))
                                    {
                                        using (VinculacionDetPrc prc = new VinculacionDetPrc(Motor))
                                        {
                                            ObsAumento = prc.ObtenerAumentoObs(decimal.Parse(ddlCodSituacionLaboral.SelectedValue));
                                        }
                                        if (sModo.Equals("I"))
                                        {
                                            // An insertion type of 0 creates or updates a raise
                                            // row through PensionadoBD. Any other type acts only
                                            // when the novelty equals configuration 6541.
                                            if (decimal.Parse(sTipoInsercion) == 0)
                                            {
                                                try
                                                {
                                                    using (PensionadoBD oBDPen = new PensionadoBD(Motor))
                                                    {
                                                        DateTime fechaRetiro = new DateTime();

                                                        #region "Fecha de retiro"
                                                        using (PensionadoPrc oPrcPen = new PensionadoPrc(Motor))
                                                        {
                                                            // When no retirement date is found, the value stays
                                                            // as default(DateTime) and is passed to
                                                            // InsertarAumento as NULL.
                                                            fechaRetiro = oPrcPen.SeleccionarFechaRetiro(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlNumVinculacion.SelectedValue.ToString()));
                                                        }
                                                        #endregion
                                                        // An empty mesada means the employee has no raise
                                                        // row yet. A new row is then inserted, using the
                                                        // month and year of the start date and the entered
                                                        // base salary. Otherwise only the observation is
                                                        // updated.
                                                        string valormesada = oBDPen.SeleccionarMesadaXEmpleado(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlNumVinculacion.SelectedItem.Value));

                                                        if (valormesada.Equals(""))
                                                        {
                                                            oBDPen.InsertarAumento(decimal.Parse(txtCodEmpleado.Text), txtFechaInicial.Text, DateTime.Parse(txtFechaInicial.Text).Month, DateTime.Parse(txtFechaInicial.Text).Year, 0, decimal.Parse(txtBasico.Text), DBNull.Value, fechaRetiro.Equals(new DateTime()) ? DBNull.Value : (object)fechaRetiro, DBNull.Value, Motor.Certificado.Usuario, Fecha.ParseFecha(DateTime.Now.ToString()), 0, 0, DBNull.Value, decimal.Parse(ddlNumVinculacion.SelectedItem.Value), "C", vinculacionDet);
                                                        }
                                                        else
                                                        {
                                                            using (VinculacionDetPrc prc = new VinculacionDetPrc(Motor))
                                                            {
                                                                prc.ActualizarAumentoMesadaObs(decimal.Parse(txtCodEmpleado.Text), ObsAumento, dNumVinculacion, "I");
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // Errors in the pension step are logged and shown
                                                    // but not rethrown, so the flow continues to the
                                                    // encargo, portability and redirect steps.
                                                    UtilHG.EventoCatch(ex);
                                                    lblMensajes.Text = ex.Message;
                                                }
                                            }
                                            else
                                            {
                                                // Configuration 6541 defaults to an empty string, so
                                                // this branch runs only if the selected novelty
                                                // value matches the configured one.
                                                if (ddlCodVinculacionNovedad.SelectedValue.Equals(Motor.LeerConfiguracion(6541, "")))
                                                {
                                                    try
                                                    {
                                                        DateTime fechaRetiro = new DateTime();
                                                        #region "Obtener Fecha Retiro"
                                                        using (var oPrcVin = new VinculacionDetPrc(Motor))
                                                        {
                                                            using (PensionadoPrc oPrcPen = new PensionadoPrc(Motor))
                                                            {
                                                                fechaRetiro = oPrcPen.SeleccionarFechaRetiro(decimal.Parse(txtCodEmpleado.Text), dNumVinculacion);
                                                            }
                                                            oPrcVin.InsertarAumentoMesada(decimal.Parse(txtCodEmpleado.Text), dNumVinculacion, Fecha.ParseFecha(txtFechaInicial.Text), fechaRetiro, ObsAumento, vinculacionDet, decimal.Parse(txtBasico.Text));
                                                        }
                                                        #endregion
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        UtilHG.EventoCatch(ex);
                                                        lblMensajes.Text = ex.Message;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Continuity for encargo records runs only when sOrigenEncargo
                                    // is "S" and a final date was entered.
                                    if (sOrigenEncargo == "S" && !string.IsNullOrEmpty(txtFechaFinal.Text)) // registros por encargo confirmado
                                    {
                                        ContinuidadEncargo();
                                    }

                                    #region "Portabilidad"
                                    // Portability stays on the page and shows the footer panel.
                                    // Origins "1", "5" and "10" store the detail number in Session
                                    // and go to the list. Origin "2" goes to the aspirant filter
                                    // with oDetOrigen in the query string, and origin "6" goes to
                                    // the list without storing the number. Any other origin stays
                                    // on the page.
                                    if (esPortabilidad)
                                    {
                                        pnlMensajePie.Visible = true;
                                    }
                                    else if (sOrigen == "1" || sOrigen == "5" || sOrigen == "10")
                                    {
                                        Session["VinculacionDet"] = vinculacionDet;
                                        RedireccionDesdeCRUD("Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetFltUC", null, "S");
                                    }
                                    else if (sOrigen == "2")
                                    {
                                        RedireccionDesdeCRUD("Default.aspx?IdMenu=SPPS&IdControl=SP/AspiranteEngancheFltUC&Codigo=" + oDetOrigen, null, "S");
                                    }
                                    else if (sOrigen == "6")
                                    {
                                        RedireccionDesdeCRUD("Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetFltUC", null, "S");
                                    }
                                    #endregion
                                }
                                else if (sModo == "U")
                                {
                                    // Update branch: the detail number comes from Session instead
                                    // of being computed, and confirmation depends on the earlier
                                    // state.
                                    if (!chkHistorico.Checked)
                                    {
                                        ValidarEsquema(decimal.Parse(ddlNumVinculacion.SelectedItem.Value), decimal.Parse(ddlCodEsquema.SelectedItem.Value));                                            
                                    }

                                    // Session["VinculacionDet"] must already hold the detail being
                                    // edited; its text has to parse as a decimal.
                                    decimal vinculacionDet = decimal.Parse(Session["VinculacionDet"].ToString());
                                    //esta auxiliar me ayuda a tapar el registro para evitar modificaciones posteriores
                                    decimal vinculacionReal = oBD.ObtieneVinculacionReal(decimal.Parse(ddlNumVinculacion.SelectedItem.Value));
                                    if (vinculacionReal == 0)
                                        vinculacionReal = vinculacionDet;
                                    // The Confirmado field is reloaded from Session, and its value
                                    // drives both registroConfirmado and the confirmation rule
                                    // below.
                                    Confirmado = Convert.ToBoolean(Session["Confirmado"]);

                                    //La ley de vacaciones dice que si una persona vence su contrato y es retirada queda suspendido su ciclo de acumulación de vacaciones
                                    decimal registroConfirmado = 1;
                                    // Chooses the stored state. Not confirmed gives 4. Confirmed
                                    // with the frequency end before the start gives 3. Then
                                    // chkNoConfirmado gives 1, and otherwise 2. Historical records
                                    // are forced to 1 afterwards. Example: confirmed, frequency
                                    // end after the start and the box unchecked gives 2.
                                    if (!Confirmado)
                                        registroConfirmado = 4;
                                    else if (DateTime.Parse(oBD.FechaFinFrecuencia_TCL(decimal.Parse(ddlCodFrecuencia.SelectedItem.Value))) < Fecha.ParseFecha(txtFechaInicial.Text))
                                        registroConfirmado = 3;
                                    else if (sOrigen == "5" && !Confirmado)
                                        registroConfirmado = 4;
                                    else if (chkNoConfirmado.Checked)
                                        registroConfirmado = 1;
                                    else if (!chkNoConfirmado.Checked)
                                        registroConfirmado = 2;
                                    if (chkHistorico.Checked)
                                        registroConfirmado = 1;
                                    // noconfirmado is raised for state 3 and again by the same
                                    // frequency-end test below.
                                    if (registroConfirmado == 3)
                                        noconfirmado = true;

                                    if (DateTime.Parse(oBD.FechaFinFrecuencia_TCL(decimal.Parse(ddlCodFrecuencia.SelectedItem.Value))) < Fecha.ParseFecha(txtFechaInicial.Text))
                                        noconfirmado = true;

                                    // As in insert mode, occurrence handling runs before the row
                                    // is written.
                                    GestionarOcurrencia(txtCodOcurrencia.Text, txtCodOcurrenciaRef.Text, System.Convert.ToDecimal(ddlNumVinculacion.SelectedValue),
                                        vinculacionDet, System.Convert.ToDecimal(ddlCodSituacionLaboral.SelectedValue),
                                        System.Convert.ToDecimal(ddlCodNivelContratacion.SelectedValue), System.Convert.ToDecimal(ddlCodVinculacionNovedad.SelectedValue),
                                        Fecha.ParseFecha(txtFechaInicial.Text), fechaFinal, oBD);

                                    using (Confirmar oPrcCon = new Confirmar(Motor))
                                    {
                                        // Pension-related actions run before Actualizar, using the
                                        // entered base salary and labour situation.
                                        oPrcCon.AccionesPensionadosActualizacion(decimal.Parse(ddlNumVinculacion.SelectedItem.Value), vinculacionDet, decimal.Parse(txtBasico.Text), decimal.Parse(ddlCodSituacionLaboral.SelectedItem.Value));
                                    }

                                    // Rewrites the row. It keeps the creation date from
                                    // txtFechaCreacion and passes no origin values. A blank
                                    // position code becomes 0.
                                    oBD.Actualizar(decimal.Parse(txtCodEmpleado.Text), vinculacionDet, decimal.Parse(ddlNumVinculacion.SelectedItem.Value),
                                        Fecha.ParseFecha(txtFechaInicialLiq.Text), fechaFinLiq, fechaLiqRe, Fecha.ParseFecha(txtFechaInicial.Text), fechaFinal, decimal.Parse(ddlCodEsquema.SelectedItem.Value), txtCodCargoEmpresa.Text,
                                        decimal.Parse(ddlCodNivelContratacion.SelectedItem.Value), decimal.Parse(ddlCodFrecuencia.SelectedItem.Value), decimal.Parse(ddlCodDedicacionLaboral.SelectedItem.Value),
                                        txtCodCentroCosto.Text, decimal.Parse(txtBasico.Text), decimal.Parse(ddlCodTurno.SelectedItem.Value), decimal.Parse(ddlCodSituacionLaboral.SelectedItem.Value),
                                        codEncargo, basicoEncargo, decimal.Parse(ddlCodGrupoRiesgo.SelectedItem.Value), decimal.Parse(ddlCodSucursal.SelectedItem.Value),
                                        txtCodDependencia.Text, chkManejaPuntos.Checked ? "S" : "N", decimal.Parse(ddlCodVinculacionNovedad.SelectedItem.Value), decimal.Parse(ddlCodArea.SelectedItem.Value),
                                        decimal.Parse(txtCodCiudadUbicacionLaboral.Text),
                                        registroConfirmado, numVinculacionReferencias,
                                        vinculacionReal, vinculacionDetReferencias, codAreaAcadEsqPago,
                                        codAreaAcadTecEsqPago, codNivelEducEsqPago, codNivelDictaEsqPago,
                                        decimal.Parse(ddlCodVinculacionTipo.SelectedItem.Value), observacion, codActoAdministrativo, fechaActoAdministrativo, txtnumeroacto,
                                        Fecha.ParseFecha(txtFechaCreacion.Text), Motor.Certificado.Usuario, decimal.Parse(txtHorasTrab.Text), ddlGrado.SelectedItem.Value, gradoEnc,
                                        codAreaAcadTecEsqPagoOtr, codDependenciaEnc, codCentrocostoEnc, txtCodOcurrencia.Text, txtCodOcurrenciaRef.Text,
                                        txtCodPosicion.Text.ToString().Trim() != "" ? (decimal?)decimal.Parse(txtCodPosicion.Text) : 0); //Campos para empleado por encargo; 
                                    // Unlike insert mode, features are saved here without the
                                    // labour-situation filter, and the raw final-date text is
                                    // passed. When the extension box is unchecked and an
                                    // occurrence code, employee and start date are all present,
                                    // the feature is then removed.
                                    if(Motor.LeerConfiguracion(9107, "N").Equals("S") && Motor.LeerConfiguracion(8118, "1").Contains(ddlCodEsquema.SelectedItem.Value))
                                    {
                                        using (VinculacionDetPrc oPrcVin = new VinculacionDetPrc(Motor))
                                        {
                                            oPrcVin.GestionarCaracteristicaOcurrencia(Convert.ToString(txtFechaInicial.Text), Convert.ToDecimal(txtCodEmpleado.Text), Convert.ToDecimal(ddlNumVinculacion.SelectedItem.Value), ddlCodVinculacionNovedad.SelectedItem.Value, txtCodOcurrenciaRef.Text, chkProrroga.Checked, txtFechaFinal.Text);
                                            if (!chkProrroga.Checked && !string.IsNullOrWhiteSpace(txtCodOcurrencia.Text.Trim()) && !string.IsNullOrWhiteSpace(txtCodEmpleado.Text.Trim()) && !string.IsNullOrWhiteSpace(txtFechaInicial.Text))
                                                oPrcVin.EliminarCaracteristica(Convert.ToDecimal(txtCodEmpleado.Text), Convert.ToString(txtFechaInicial.Text), Convert.ToDecimal(txtCodOcurrencia.Text));
                                        }

                                            
                                    }
                                    // Dependency and function assignment runs after the update,
                                    // switched by configuration 6908.
                                    if (Motor.LeerConfiguracion(6908, "N").Equals("S")) AsignacionDependenciasFunciones(decimal.Parse(ddlNumVinculacion.SelectedItem.Value));
                                    //PENSIONADOS PRD-519
                                    if (Motor.LeerConfiguracion(6538, "N").Equals("S"))
                                    {
                                        // For the configured novelty, the pension raise is updated
                                        // using the observation text typed in txtObs.
                                        if (ddlCodVinculacionNovedad.SelectedValue.Equals(Motor.LeerConfiguracion(6541, "")))
                                        {
                                            try
                                            {
                                                DateTime fechaRetiro = new DateTime();
                                                #region "Obtener Fecha Retiro"
                                                using (var oPrcVin = new VinculacionDetPrc(Motor))
                                                {
                                                    using (PensionadoPrc oPrcPen = new PensionadoPrc(Motor))
                                                    {
                                                        fechaRetiro = oPrcPen.SeleccionarFechaRetiro(decimal.Parse(txtCodEmpleado.Text), dNumVinculacion);
                                                    }
                                                    oPrcVin.ActualizarAumentoMesadaNovedad(decimal.Parse(txtCodEmpleado.Text), dNumVinculacion, Fecha.ParseFecha(txtFechaInicial.Text), fechaRetiro, txtObs.Text.ToString(), vinculacionDet, decimal.Parse(txtBasico.Text));
                                                }
                                                #endregion
                                            }
                                            catch (Exception ex)
                                            {
                                                UtilHG.EventoCatch(ex);
                                                lblMensajes.Text = ex.Message;
                                            }
                                        }
                                    }

                                    // For origins other than 6, confirmation runs here once, and
                                    // only when chkNoConfirmado is not checked. Origin 2 confirms
                                    // only a record that was not confirmed before.
                                    if (sOrigen != "6")
                                    {
                                        // Examples: origin "2" with a confirmed record skips
                                        // Ejecutar, while origin "1" with a confirmed record runs
                                        // it again. asc is never set in update mode, so failures
                                        // here only show the message.
                                        if (chkNoConfirmado.Checked == false && (!Confirmado || sOrigen != "2"))
                                        {
                                            using (Confirmar code = new Confirmar(Motor))
                                            {
                                                code.Ejecutar(decimal.Parse(ddlNumVinculacion.SelectedItem.Value), vinculacionDet);
                                            }
                                        }
                                        if (sOrigen == "2")
                                        {
                                            // Origin "2" returns to the aspirant filter, passing
                                            // oDetOrigen as Codigo.
                                            RedireccionDesdeCRUD("Default.aspx?IdMenu=SPPS&IdControl=SP/AspiranteEngancheFltUC&Codigo=" + oDetOrigen, null, "S");
                                        }
                                        else
                                        {
                                            // Every other origin except "6" stores the detail
                                            // number in Session before returning to the list.
                                            Session["VinculacionDet"] = vinculacionDet;
                                            RedireccionDesdeCRUD("Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetFltUC", null, "S");
                                        }
                                    }
                                    else
                                    {
                                        // Origin "6" skips confirmation in update mode and returns
                                        // to the list.
                                        Session["VinculacionDet"] = vinculacionDet;
                                        RedireccionDesdeCRUD("Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetFltUC", null, "S");
                                    }

                                }
                            }
                        }
                    }
                    catch (ApplicationException ex)
                    {
                        // addmess is appended only when asc is true, that is, when an insert had
                        // already reached confirmation.
                        string addmess = " Error en Confirmacion del Registro, corrija el error y vuelva a entrar al registro. ";

                        // After a failure at or after confirmation, the button is disabled so this
                        // page cannot submit again. Origins "1", "5", "6" and "10" navigate back
                        // to the detail control, and origin "2" redirects to the aspirant filter.
                        if (asc)
                        {
                            btnAceptar.Enabled = false;
                            lblMensajes.Text = ex.Message + addmess;
                            if (sOrigen == "1" || sOrigen == "5" || sOrigen == "6" || sOrigen == "10")
                            {
                                NavegarControl.Ejecutar(this, "Detalle de Vinculacion", sModo);
                            }
                            else if (sOrigen == "2")
                            {
                                RedireccionDesdeCRUD("Default.aspx?IdMenu=SPPS&IdControl=SP/AspiranteEngancheFltUC&Codigo=" + oDetOrigen, null, "S");
                            }
                        }
                        else
                            lblMensajes.Text = ex.Message;
                    }
                    catch (Exception ex)
                    {
                        // Unlike the ApplicationException handler, this one shows ex.ToString(),
                        // which includes the exception type and stack trace, not just the message.
                        string addmess = " Error en Confirmacion del Registro, corrija el error y vuelva a entrar al registro. ";

                        if (asc)
                        {
                            btnAceptar.Enabled = false;
                            lblMensajes.Text = ex.ToString() + addmess;
                            if (sOrigen == "1" || sOrigen == "5" || sOrigen == "6" || sOrigen == "10")
                            {
                                NavegarControl.Ejecutar(this, "Detalle de Vinculacion", sModo);
                            }
                            else if (sOrigen == "2")
                            {

                                RedireccionDesdeCRUD("Default.aspx?IdMenu=SPPS&IdControl=SP/AspiranteEngancheFltUC&Codigo=" + oDetOrigen, null, "S");
                            }
                        }
                        else
                            lblMensajes.Text = ex.ToString();
                    }
                }
                else
                    lblMensajes.Text = mensaje;
            }
            finally
            {
                // oBD is always constructed before the try, so it is disposed through IDisposable
                // on every exit, including the cronograma alert path and any exception.
                if (oBD != null) ((IDisposable)oBD).Dispose();
            }
        }

    }
}
