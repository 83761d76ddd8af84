/*
 * Takes a report request through an online payment gateway reached by SOAP clients. IniciarPago
 * prices the request, registers the payment with the gateway and stores it. VerificarEstadoPago
 * later asks the gateway for the outcome and moves the request's state to match. Both need the
 * gateway configuration row for Motor.Certificado.Entidad, read through PasarelaPagoPrc. Without
 * it IniciarPago throws, while the check does nothing. Payment rows link to requests through
 * CODPETICION and to the gateway through TRANSACCION, which is how the string overload finds its
 * request.
 */
using System;
using System.Linq;
using ELProceso;
using ELProceso.ConsultaPasarelaPagoZP;
using ELProceso.PasarelaPagoZP;
using EvbeLio.EL.BD;
using EvbeLio.PP.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.EL.Proceso
{
    public class ReportePagoPrc : BasePrc
    {
        /// <summary>
        /// Inicializa la clase BasePrc con una motor de base de datos
        /// </summary>
        /// <param name="MotorBD"></param>
        public ReportePagoPrc(Motor MotorBD) : base(MotorBD)
        {
            // This static setting applies process-wide, so it affects every later
            // ServicePointManager-based connection in the application, not only the gateway calls.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
        }

        public string IniciarPago(decimal codPeticion)
        {
            decimal valorTotal = 0;
            decimal codReporte = 0;
            var descripcionPago = string.Empty;
            // The client is built from the endpoint configuration named ZPagosSoap, which must be
            // present in the application configuration.
            ZPagosSoapClient wsPasarela = new ZPagosSoapClient("ZPagosSoap");

            using (PasarelaPagoPrc prcPasarela = new PasarelaPagoPrc(Motor))
            {
                PasarelaPagoDs.PASARELAPAGO_THRow datPasarela = prcPasarela.CrearModelo();
                PasarelaPagoDs.PETICIONPAGO_THRow datPeticionPago = prcPasarela.CrearModeloPago();

                datPasarela.CODCONEXION = Motor.Certificado.Entidad;
                // Seleccionar replaces the placeholder with the stored configuration, or returns
                // null when the entity has none, which leads to the final else.
                datPasarela = prcPasarela.Seleccionar(datPasarela);

                if (datPasarela != null)
                {
                    using (PeticionBD bdPeticion = new PeticionBD(Motor))
                    {
                        // A report code of 0 means no report for the request, and a price of 0 or
                        // less below means not payable; both raise the same message.
                        codReporte = bdPeticion.CodReporte(Convert.ToInt64(codPeticion));
                        if (codReporte == 0)
                            throw new ApplicationException("El reporte que desea pagar no es válido");

                        descripcionPago = bdPeticion.LeerPeticion(Convert.ToInt64(codPeticion));
                    }

                    using (ReporteBD bdReporte = new ReporteBD(Motor))
                    {
                        valorTotal = bdReporte.CargarPrecio(Convert.ToInt32(codReporte));
                        if (valorTotal <= 0)
                            throw new ApplicationException("El reporte que desea pagar no es válido");
                    }

                    datPeticionPago.CODPETICION = codPeticion;
                    // IVA is a percentage. A price of 100000 with IVA 19 gives 100000 + 100000 ×
                    // 0.19 = 119000. VALORIVA stores the rate, not the tax amount, and IDPAGO
                    // reuses the request code.
                    datPeticionPago.TOTALCONIVA = valorTotal + (valorTotal * (datPasarela.IVA / 100));
                    datPeticionPago.VALORIVA = datPasarela.IVA;
                    datPeticionPago.IDPAGO = codPeticion;
                    datPeticionPago.DESCRIPCIONPAGO = descripcionPago;
                    String Email = null;
                    decimal NumeroDoc = 0;
                    string TipoDoc = "0";
                    String Nombre = null;
                    String Apellido = null;
                    String Telefono = null;
                    using (EmpleadoBD bd = new EmpleadoBD(Motor))
                    {
                        // The payer is the signed-in user. Fields are read only when exactly one
                        // row comes back, and each is copied only when not DBNull. Otherwise
                        // names, email and phone stay null, the document number stays 0 and the
                        // type stays "0".
                        bd.esConsultaHumanoEL = true;
                        bd.Seleccionar(Convert.ToDecimal(Motor.Certificado.Usuario));
                        if (bd.DataSource != null && bd.DataSource.Rows.Count == 1)
                        {
                            if (bd.DataSource.Rows[0]["EMail"] != null && bd.DataSource.Rows[0]["EMail"] != DBNull.Value)
                                Email = bd.DataSource.Rows[0]["EMail"].ToString();
                            if (bd.DataSource.Rows[0]["CodEmpleado"] != null && bd.DataSource.Rows[0]["CodEmpleado"] != DBNull.Value)
                                NumeroDoc = Convert.ToDecimal(bd.DataSource.Rows[0]["CodEmpleado"].ToString());
                            if (bd.DataSource.Rows[0]["CodTipoDocumento"] != null && bd.DataSource.Rows[0]["CodTipoDocumento"] != DBNull.Value)
                            {
                                TipoDoc = bd.DataSource.Rows[0]["CodTipoDocumento"].ToString();
                                // The stored document type is translated through the
                                // PASARELAPAGOTIPODOC alias rows; an unmapped type yields "0", and
                                // Convert.ToDecimal later needs the mapped value to be numeric.
                                TipoDoc = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'PASARELAPAGOTIPODOC' AND CODENTRADA = " + Motor.Sql.Cadena(TipoDoc), "0").ToString();
                            }
                            if (bd.DataSource.Rows[0]["Nombre1"] != null && bd.DataSource.Rows[0]["Nombre1"] != DBNull.Value)
                                Nombre = bd.DataSource.Rows[0]["Nombre1"].ToString();
                            // Second names and surnames are appended with a space only when
                            // non-blank, so a blank second part leaves no trailing space.
                            if (bd.DataSource.Rows[0]["Nombre2"] != null && bd.DataSource.Rows[0]["Nombre2"] != DBNull.Value && !String.IsNullOrWhiteSpace(bd.DataSource.Rows[0]["Nombre2"].ToString()))
                                Nombre += " " + bd.DataSource.Rows[0]["Nombre2"].ToString();
                            if (bd.DataSource.Rows[0]["Apellido1"] != null && bd.DataSource.Rows[0]["Apellido1"] != DBNull.Value)
                                Apellido = bd.DataSource.Rows[0]["Apellido1"].ToString();
                            if (bd.DataSource.Rows[0]["Apellido2"] != null && bd.DataSource.Rows[0]["Apellido2"] != DBNull.Value && !String.IsNullOrWhiteSpace(bd.DataSource.Rows[0]["Apellido2"].ToString()))
                                Apellido += " " + bd.DataSource.Rows[0]["Apellido2"].ToString();
                            if (bd.DataSource.Rows[0]["Telefono"] != null && bd.DataSource.Rows[0]["Telefono"] != DBNull.Value)
                                Telefono = bd.DataSource.Rows[0]["Telefono"].ToString();
                        }
                    }
                    datPeticionPago.EMAIL = Email;
                    datPeticionPago.CLIENTETIPODOC = Convert.ToDecimal(TipoDoc);
                    datPeticionPago.CLIENTENUMERODOC = NumeroDoc;
                    datPeticionPago.CLIENTENOMBRE = Nombre;
                    datPeticionPago.CLIENTEAPELLIDO = Apellido;
                    datPeticionPago.CODIGOSERVICIO = datPasarela.CODIGOSERVICIO;
                    datPeticionPago.TOTALCODIGOSSERV = 0;
                    // The payment row starts in state "I"; VerificarEstadoPago later rewrites it
                    // to "E", "P" or "H".
                    datPeticionPago.ESTADO = "I";

                    // Amounts go to the gateway as doubles, and the request code serves as the
                    // payment identifier; the remaining trailing arguments are sent as empty
                    // strings, nulls and 0.
                    string resultadoInicio = wsPasarela.inicio_pagoV2(Convert.ToInt32(datPasarela.IDTIENDA), datPasarela.CLAVE, Convert.ToDouble(datPeticionPago.TOTALCONIVA),
                                                                        Convert.ToDouble(datPeticionPago.VALORIVA), codPeticion.ToString(),
                                                                        datPeticionPago.DESCRIPCIONPAGO, Email, NumeroDoc.ToString(),
                                                                        TipoDoc, Nombre, Apellido, Telefono, String.Empty, String.Empty,
                                                                        String.Empty, datPasarela.CODIGOSERVICIO.ToString(), null, null,
                                                                        null, null, 0);

                    // A blank reply, "0" or a reply starting with "-1" counts as rejection. Every
                    // "-1" is removed, so "-1Datos" becomes "Información incorrecta: Datos".
                    // Nothing is stored and the request state is unchanged.
                    if (String.IsNullOrWhiteSpace(resultadoInicio) || (resultadoInicio.Equals("0")) || (resultadoInicio.StartsWith("-1")))
                    {
                        if (resultadoInicio != null && resultadoInicio.StartsWith("-1"))
                            resultadoInicio = resultadoInicio.Replace("-1", String.Empty);

                        throw new ApplicationException("Información incorrecta: " + resultadoInicio);
                    }
                    else
                    {
                        // The reply is the gateway transaction id. The payment is stored with it
                        // before the request moves to APago. The return value joins the gateway
                        // URL and that id with "|" for the caller to split.
                        datPeticionPago.TRANSACCION = resultadoInicio;
                        datPeticionPago = prcPasarela.InsertarPago(datPeticionPago);
                        using (PeticionBD bd = new PeticionBD(Motor))
                        { bd.CambiarEstado(Convert.ToInt64(codPeticion), enumPeticionEstado.APago, "Procesando pago"); }
                        return datPasarela.RUTAPASARELA + "|" + datPeticionPago.TRANSACCION;
                    }
                }
                else
                    throw new ApplicationException("No hay un método de pago configurado.");
            }
        }

        public void VerificarEstadoPago(string sTransaccion)
        {
            using (PasarelaPagoPrc prcPasarela = new PasarelaPagoPrc(Motor))
            {
                var datPeticionpago = prcPasarela.CrearModeloPago();
                datPeticionpago.TRANSACCION = sTransaccion;
                // FirstOrDefault gives null when no stored payment has this transaction, and
                // reading CODPETICION from it then throws a NullReferenceException.
                datPeticionpago = prcPasarela.FiltrarPago(datPeticionpago, false).FirstOrDefault();
                VerificarEstadoPago(datPeticionpago.CODPETICION);
            }
        }

        public void VerificarEstadoPago(decimal dCodPeticion)
        {
            using (PasarelaPagoPrc prcPasarela = new PasarelaPagoPrc(Motor))
            {
                PasarelaPagoDs.PASARELAPAGO_THRow datPasarela = prcPasarela.CrearModelo();
                datPasarela.CODCONEXION = Motor.Certificado.Entidad;
                datPasarela = prcPasarela.Seleccionar(datPasarela);

                if (datPasarela != null)
                {
                    using (PeticionBD bdPeticion = new PeticionBD(Motor))
                    {
                        PasarelaPagoDs.PETICIONPAGO_THRow datPeticion = prcPasarela.CrearModeloPago();
                        datPeticion.CODPETICION = dCodPeticion;
                        // Every stored payment of the request is checked in turn; rows without a
                        // transaction are skipped and left unsaved.
                        PasarelaPagoDs.PETICIONPAGO_THDataTable lstDatPeticionpago = prcPasarela.FiltrarPago(datPeticion, false);

                        VerificarPagosSoapClient wsPasarelaVerificar = new VerificarPagosSoapClient("VerificarPagosSoap");
                        for (int i = 0; i < lstDatPeticionpago.Count; i++)
                        {
                            if (lstDatPeticionpago[i].IsTRANSACCIONNull())
                                continue;

                            int iResultado = 0;
                            string sResultadoDetalle = string.Empty;
                            string sResultado = string.Empty;
                            int intEstadoVerificacion = 0;
                            // The returned code overwrites iResultado, while the detail text, the
                            // raw answer and the verification state come back through the other
                            // ref parameters.
                            iResultado = wsPasarelaVerificar.verificar_pago_v4(Convert.ToInt32(datPasarela.IDTIENDA), datPasarela.USUARIOPASARELA, datPasarela.CODIGOPASARELA,
                                                                                lstDatPeticionpago[0].CODPETICION.ToString(), -1, ref iResultado, ref sResultadoDetalle,
                                                                                ref sResultado, ref intEstadoVerificacion);

                            lstDatPeticionpago[i].ESTADOERROR = iResultado;
                            lstDatPeticionpago[i].ESTADODETALLE = sResultadoDetalle;
                            // The raw answer is cut to 4000 characters for storage. The row is
                            // first marked "E" and changes further only when a recognized code
                            // appears.
                            lstDatPeticionpago[i].ESTADORESPUESTA = sResultado.Length > 4000 ? sResultado.Substring(0, 4000) : sResultado;
                            lstDatPeticionpago[i].ESTADO = "E";

                            // A result of -1 keeps the request in APago with the gateway detail as
                            // its description; any other negative result only updates the payment
                            // row.
                            if (iResultado == -1)
                            {
                                bdPeticion.CambiarEstado(Convert.ToInt64(dCodPeticion), enumPeticionEstado.APago, lstDatPeticionpago[i].ESTADODETALLE);
                            }
                            else if (iResultado >= 0)
                            {
                                var strEstadoTransaccion = string.Empty;
                                var strEstadoDetalle = string.Empty;
                                // The answer is split into transactions on "| ; |", and each
                                // transaction's second "|" field is its state code; segments with
                                // fewer than three fields are ignored. For example, "a|1|x| ;
                                // |b|999|y" yields "1" first, which ends the scan.
                                string[] transacciones = sResultado.Split(new string[] { "| ; |" }, StringSplitOptions.None);

                                //transacciones actuales en estado finalizado
                                for (int t = 0; t < transacciones.Length; t++)
                                {
                                    if (transacciones[t].Split('|').Length > 2)
                                    {
                                        strEstadoTransaccion = transacciones[t].Split('|')[1];
                                        strEstadoDetalle = string.Empty;

                                        // Success stops the scan; otherwise later segments
                                        // override earlier ones. The description comes from the
                                        // last segment with three or more fields, and is empty if
                                        // its code is unknown. A "P" set earlier stays, since
                                        // 4000, 4003 and 1000 set only a description.
                                        if (strEstadoTransaccion.Trim().Equals("1"))
                                        {
                                            //EXITOSO
                                            lstDatPeticionpago[i].ESTADO = "H";
                                            strEstadoDetalle = "Pago realizado";
                                            break;
                                        }
                                        else if (strEstadoTransaccion.Trim().Equals("888"))
                                        {
                                            //PENDIENTE POR INICIAR
                                            lstDatPeticionpago[i].ESTADO = "P";
                                            strEstadoDetalle = "Pago pendiente por iniciar";
                                        }
                                        else if (strEstadoTransaccion.Trim().Equals("999"))
                                        {
                                            //PENDIENTE POR FINALIZAR
                                            lstDatPeticionpago[i].ESTADO = "P";
                                            strEstadoDetalle = "Pago pendiente por finalizar";
                                        }
                                        else if (strEstadoTransaccion.Trim().Equals("4001"))
                                        {
                                            //VALIDACION DE SEGURIDAD - PENDIENTE
                                            lstDatPeticionpago[i].ESTADO = "P";
                                            strEstadoDetalle = "Pendiente por CR";
                                        }
                                        else if (strEstadoTransaccion.Trim().Equals("4000"))
                                            strEstadoDetalle = "Rechazado CR";
                                        else if (strEstadoTransaccion.Trim().Equals("4003"))
                                            strEstadoDetalle = "Error CR";
                                        else if (strEstadoTransaccion.Trim().Equals("1000"))
                                            strEstadoDetalle = "Pago rechazado";
                                    }
                                }

                                // A paid row moves the request to Proceso. Otherwise an empty
                                // description goes through CambiarEstadoSinDesc with "JR", and any
                                // other description keeps APago with that text.
                                if (lstDatPeticionpago[i].ESTADO.Equals("H"))
                                    bdPeticion.CambiarEstado(Convert.ToInt64(dCodPeticion), enumPeticionEstado.Proceso, "Iniciado");
                                else
                                {
                                    if (String.IsNullOrWhiteSpace(strEstadoDetalle))
                                        bdPeticion.CambiarEstadoSinDesc(Convert.ToInt64(dCodPeticion), "JR", enumPeticionEstado.APago);
                                    else
                                        bdPeticion.CambiarEstado(Convert.ToInt64(dCodPeticion), enumPeticionEstado.APago, strEstadoDetalle);
                                }
                            }
                            // The payment row is saved for every row that was not skipped,
                            // whatever the result code.
                            prcPasarela.ActualizarEstadoPago(lstDatPeticionpago[i]);
                        }
                    }
                }
            }
        }
    }
}
