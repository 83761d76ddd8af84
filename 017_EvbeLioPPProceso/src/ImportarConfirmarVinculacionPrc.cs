/*
 * Imports one delimited record that confirms an employee link. Procesar splits the record, checks
 * its field count against the Columna nodes of the supplied XML structure, and validates each
 * value by position. For action "I" it loads the link model from field 1 (link number) and field 0
 * (employee number). It rejects inactive, revoked or schedule-blocked links, and entry dates that
 * conflict with possession, appointment or retirement dates; it then writes possession and
 * administrative-act data and runs the confirmation step. ValidarCronograma reads the model and
 * the payroll dates that Procesar keeps in fields, so it must run after the model is loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.Proceso
{
    public class ImportarConfirmarVinculacionPrc : BasePrc, IArchivoImportacion
    {
        #region MiembrosPrivados

        /// <summary>
        /// Loaded by Procesar and read by ValidarCronograma; while it is null, ValidarCronograma
        /// changes nothing.
        /// </summary>
        private Vinculacion_MPP Modelo = null;
        private EVROLIN.HG.Comun.Validar Herramientas;
        private Confirmar PrcConfirmar;
        private VinculacionDetBD bdVinculacionDet;
        private VinculacionBD bdVinculacion;
        /// <summary>
        /// Detail id returned by ObtieneVinculacionReal; the administrative-act update runs only
        /// when it is above zero.
        /// </summary>
        decimal dVinculacionDet = 0;
        /// <summary>
        /// Payroll entry date set by ValidarCronograma; the default DateTime means no date was
        /// derived. Because it is a field, a value from an earlier Procesar call on the same
        /// instance stays until it is reassigned.
        /// </summary>
        DateTime FechaIngresoNomina = new DateTime();
        DateTime FechaInicial;
        DateTime FechaActoAdm;
        DateTime FechaActoPosecion;
        DateTime FechaRetiroLiq = new DateTime();
        DateTime FechaRetiro = new DateTime();
        /// <summary>
        /// Liquidation start date, copied from FechaIngresoNomina only when that is not the
        /// default.
        /// </summary>
        DateTime FechaIniLiq = new DateTime();


        #endregion

        #region constructores
        /// <summary>
        /// Every helper is built on the same engine that is passed to the base class.
        /// </summary>
        public ImportarConfirmarVinculacionPrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            Herramientas = new EVROLIN.HG.Comun.Validar();
            PrcConfirmar = new Confirmar(Motor);
            bdVinculacionDet = new VinculacionDetBD(Motor);
            bdVinculacion = new VinculacionBD(Motor);
        }
        #endregion

        #region MetodosPublicos
        public void Procesar(string ParamXML, bool FlagTransaccion)
        {
            string sOrden = "";
            int Cont = 0;
            int Ind = 0;
            DateTime dFecha;
            bool VerificaCronograma;
            ParamProcesar oParamProcesar = (ParamProcesar)EVROLIN.HG.Comun.Xml.Deserializar(typeof(ParamProcesar), ParamXML);
            // char.Parse requires Separador to be exactly one character; each piece of Registro
            // becomes one positional field.
            object[] aValoresRegistro = oParamProcesar.Registro.Split(char.Parse(oParamProcesar.Separador));

            object[] aValoresValidados = new object[aValoresRegistro.Length];

            Cont = aValoresRegistro.GetUpperBound(0);
            // An upper bound of 0 means the separator never appeared, so the record has a single
            // field. For example, "12;34" split on ';' gives bound 1 and passes.
            if (Cont == 0) throw new System.ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(oParamProcesar.EstructuraXML);
            XmlNode nodoEstructura;
            nodoEstructura = xDoc.GetElementsByTagName("Estructura")[0];
            XmlNodeList nodos2 = nodoEstructura.SelectNodes("Columna");
            // Only the first Estructura element is used, and its Columna count must equal the
            // field count exactly. The "I" branch reads fields 0 to 8, so its structure needs at
            // least nine columns.
            if (aValoresRegistro.Length != nodos2.Count)
                throw new ApplicationException(String.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'", nodos2.Count, aValoresRegistro.Length));

            switch (oParamProcesar.Accion)
            {
                case "I":  //Importar

                    for (Ind = 0; Ind < aValoresRegistro.Length; Ind++)
                    {
                        // Each raw value is converted according to its column position in the
                        // structure; later steps treat DBNull results as missing.
                        aValoresValidados[Ind] = Herramientas.ValidarxEstrucXML2(oParamProcesar.EstructuraXML, Ind, aValoresRegistro[Ind].ToString());
                    }

                    //Para traer los datos
                    Modelo = bdVinculacion.SeleccionarModelo(Convert.ToDecimal(aValoresValidados[1]), Convert.ToDecimal(aValoresValidados[0]));

                    // A link in state 2 is refused here when VerificaNoConfirmado returns false
                    // for its number.
                    if (Modelo != null && (Modelo.CODVINCULACIONESTADO.Equals(2m)) && !bdVinculacionDet.VerificaNoConfirmado(Convert.ToDecimal(aValoresValidados[1])))
                    {
                        throw new System.ApplicationException(String.Format("La vinculación [{0}] se encuentra en estado INACTIVA y el detalle de vinculación se encuentra en estado NO CONFIRMADO.",
                            aValoresValidados[1]));
                    }

                    // State 2 with retirement cause 19 is also refused, whatever the detail state.
                    if (Modelo != null && (Modelo.CODCAUSARETIRO.HasValue && Modelo.CODCAUSARETIRO.Value == 19m) && Modelo.CODVINCULACIONESTADO.Equals(2m))
                    {
                        throw new System.ApplicationException(String.Format("La vinculación [{0}] se encuentra en estado INACTIVA y la causal de retiro fue REVOCATORIA.",
                            aValoresValidados[1]));
                    }

                    // A link with both a retirement date and an origin must pass the schedule
                    // check; the message reports dFecha as the date the entry must be on or after.
                    if (Modelo != null && Modelo.RETIROFECHA != null && Modelo.ORIGEN != null)
                    {
                        using (VinculacionPrc VincPrc = new VinculacionPrc(Motor))
                        {
                            VincPrc.ValidarCronograma(Modelo.ORIGEN.Value, Modelo.RETIROFECHA, Modelo.RETIROCONFIRMADO, Modelo.CODVINCULACIONESTADO,
                                Modelo.FECHAINGRESONOMINA, "I", Modelo.CODVACACIONESMETODO, out dFecha, out VerificaCronograma);

                            if (VerificaCronograma == false)
                            {
                                throw new ApplicationException(String.Format("No hay un cronograma vigente para este tipo de novedad. Fecha ingreso nomina invalida. la fecha debe ser igual o mayor a " + dFecha.ToShortDateString()));
                            }
                        }
                    }


                    // When the link exists, work continues for state 4, or whenever the detail is still not confirmed.
                    // Otherwise the else branch reports which lookup failed.
                    if (Modelo != null && (Modelo.CODVINCULACIONESTADO.Equals(4m) || !bdVinculacionDet.VerificaNoConfirmado(Convert.ToDecimal(aValoresValidados[1]))))
                    {
                        // DBNull.ToString() is empty, so these checks run only when the company
                        // entry date in field 2 is present. Example: a possession date in field 4
                        // one day after the entry date throws.
                        if (aValoresValidados[2].ToString() != string.Empty)
                        {
                            if (aValoresValidados[4] != DBNull.Value && Convert.ToDateTime(aValoresValidados[4]) > Convert.ToDateTime(aValoresValidados[2]))
                                throw new System.ApplicationException(String.Format("La fecha de posesión [{0}] no puede ser mayor a la fecha de ingreso a empresa [{1}] .",
                                aValoresValidados[4], aValoresValidados[2]));

                            if (Modelo.NOMBRAMIENTOFECHA != null && Modelo.NOMBRAMIENTOFECHA > Convert.ToDateTime(aValoresValidados[2]))
                            {
                                throw new System.ApplicationException(String.Format("La fecha de nombreamiento [{0}] no puede ser mayor a la fecha de ingreso a empresa [{1}] .",
                                Modelo.NOMBRAMIENTOFECHA, aValoresValidados[2]));
                            }

                            if (Modelo.RETIROFECHA != null && Modelo.RETIROFECHA < Convert.ToDateTime(aValoresValidados[2]))
                            {
                                throw new System.ApplicationException(String.Format("La fecha de retiro [{0}] no puede ser menor a la fecha de ingreso a empresa [{1}] .",
                                Modelo.RETIROFECHA, aValoresValidados[2]));
                            }
                        }

                        // The detail id is fetched before the updates because both the act update
                        // and the confirmation use it.
                        dVinculacionDet = bdVinculacionDet.ObtieneVinculacionReal(Convert.ToDecimal(aValoresValidados[1]));

                        // Must run before the update below, because it sets FechaIngresoNomina and
                        // FechaIniLiq, which the updates pass on.
                        ValidarCronograma(Convert.ToDecimal(aValoresValidados[1]), aValoresValidados[2]);

                        // Missing dates in fields 4 and 2 are sent as DateTime.MinValue rather
                        // than null.
                        bdVinculacion.ActualizarVinculacionPosesion(Convert.ToDecimal(aValoresValidados[1]), aValoresValidados[3],
                            (aValoresValidados[4] != DBNull.Value) ? Convert.ToDateTime(aValoresValidados[4]) : DateTime.MinValue,
                            (aValoresValidados[2] != DBNull.Value) ? Convert.ToDateTime(aValoresValidados[2]) : DateTime.MinValue,
                            aValoresValidados[5], FechaIngresoNomina, FechaRetiro, FechaRetiroLiq);


                        // A detail id of zero or less skips the act update, but confirmation still
                        // runs with that id.
                        if (dVinculacionDet > 0)
                            bdVinculacionDet.ActualizarVinculacinActoAdministrativo(Convert.ToDecimal(aValoresValidados[1]), dVinculacionDet,
                            (aValoresValidados[2] != DBNull.Value) ? Convert.ToDateTime(aValoresValidados[2]) : DateTime.MinValue,
                            FechaIniLiq, DBNull.Value,
                            aValoresValidados[8], (aValoresValidados[7] != DBNull.Value) ? Convert.ToDateTime(aValoresValidados[7]) : DateTime.MinValue, aValoresValidados[6]);

                        // Confirmation is the last step, after both updates.
                        PrcConfirmar.Ejecutar(Convert.ToDecimal(aValoresValidados[1]), dVinculacionDet);
                    }
                    else
                    {
                        // Reached when the model is missing, or when it exists but is neither in
                        // state 4 nor passes the VerificaNoConfirmado test; each case gives its
                        // own message.
                        if (Modelo == null)
                            throw new System.ApplicationException(String.Format(
                        "Número de Empleado '{0}' o numvinculación '{1}' no se encuentra en vinculación.", aValoresValidados[0], aValoresValidados[1]));
                        else
                            throw new System.ApplicationException(String.Format(
                        "Número de Empleado '{0}' no se encuentra en estado no confirmado.", aValoresValidados[0]));
                    }
                    break;
                // Actions "U", "D" and "E" do nothing, and because there is no default case, any
                // other code also returns without effect.
                case "U": //Actualizar
                    break;
                case "D": //Borrar
                    break;
                case "E": //Escenario

                    break;

            }
        }

        /// <summary>
        /// Derives the payroll entry date for the loaded model. Example: if the company entry date
        /// is five days after the date returned in sFecha, the entry date is kept; if it is the
        /// same or earlier, sFecha is used. Either assignment happens only when
        /// ValidarRegistrosLiquidacion returns false for the link.
        /// </summary>
        public void ValidarCronograma(decimal Numvinculacion, object FechaIngresoEmpresa)
        {
            if (Modelo != null)
            {
                using (VinculacionPrc VincPrc = new VinculacionPrc(Motor))
                {
                    // The payroll date is recalculated only when setting 6095 is "S" and an entry date is present.
                    // The default is "N".
                    if (Motor.LeerConfiguracion(6095, "N").Equals("S", StringComparison.OrdinalIgnoreCase) && FechaIngresoEmpresa != DBNull.Value)
                    {
                        string sFecha = "";
                        // The first ten characters of the entry value's string form are passed as
                        // the date text. sFecha receives the comparison date by reference, and a
                        // missing origin is sent as zero.
                        VincPrc.ValidarFechasOcurrencia(Decimal.One, Modelo.CODEMPLEADO, Modelo.CODVACACIONESMETODO, FechaIngresoEmpresa.ToString().Substring(0, 10), "U",
                            Modelo.ORIGEN.GetValueOrDefault(), DBNull.Value, DBNull.Value, Modelo.CODVINCULACIONESTADO, ref sFecha, Decimal.Zero);

                        if (Convert.ToDateTime(FechaIngresoEmpresa) > Fecha.ParseFecha(sFecha))
                        {
                            if (!VincPrc.ValidarRegistrosLiquidacion(Modelo.NUMVINCULACION))
                                FechaIngresoNomina = (FechaIngresoEmpresa != DBNull.Value) ? Convert.ToDateTime(FechaIngresoEmpresa) : FechaIngresoNomina;
                        }
                        else
                        {
                            if (!VincPrc.ValidarRegistrosLiquidacion(Modelo.NUMVINCULACION))
                                FechaIngresoNomina = Fecha.ParseFecha(sFecha);
                        }
                    }

                    // Runs even when setting 6095 is off, so a payroll date left from an earlier
                    // call still becomes the liquidation start.
                    if (FechaIngresoNomina != new DateTime()) FechaIniLiq = FechaIngresoNomina;
                }
            }
        }
        #endregion
    }
}
