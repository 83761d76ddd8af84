/*
 * Reads and writes payment-gateway requests in PETICIONPAGO_TH and gateway settings in
 * PASARELAPAGO_TH. The constructor builds the parameterized commands once on a single connection,
 * and the methods then only set parameter values by name and run them through Motor. Inserts and
 * updates add an audit trail entry through Motor.Auditoria.Pista, with the row turned into JSON by
 * SerializarJsonPago. Updates take before and after snapshots through the SeleccionarPago overload
 * that writes no audit entry. Download use is tracked in CONTADORDESCARGAS on rows in state 'H':
 * ActualizarDescarga raises it and ObtenerDescargasDisponibles compares it with the gateway's
 * LIMITEDESCARGAS.
 */
using System;
using System.Linq;
using System.Data;

namespace EVROLIN.HG.BD
{
    public class PasarelaPagoBD : BaseBD
    {
        /// <summary>
        /// Each command is kept for the life of the instance and reused on every call, so parameter
        /// values from one call stay set until the next call overwrites them. dcFiltroPago is the
        /// only one whose SQL is rebuilt per call, in FiltrarPago.
        /// </summary>
        IDbCommand dcInsertarPago;
        IDbCommand dcActualizarTransPago;
        IDbCommand dcActualizarEstadoPago;
        IDbCommand dcActualizarDescargas;
        IDbCommand dcSeleccionar;
        IDbCommand dcSeleccionarPago;
        IDbCommand dcFiltroPago;

        /// <summary>
        /// The one connection that every command in the constructor is created on.
        /// ObtenerDescargasDisponibles also creates its short-lived command on it.
        /// </summary>
        IDbConnection cnBD;

        /// <summary>Clase <see cref="PasarelaPagoBD"/>, encargada de la lógica de negocios para la base de datos.</summary>
        public PasarelaPagoBD(Motor MotorBD) : base(MotorBD)
        {
            // The connection is created before the commands because each CrearCommand call below
            // is given it.
            cnBD = this.Motor.CrearConnection();

            dcInsertarPago = MotorBD.CrearCommand(cnBD);
            dcActualizarTransPago = MotorBD.CrearCommand(cnBD);
            dcActualizarEstadoPago = MotorBD.CrearCommand(cnBD);
            dcActualizarDescargas = MotorBD.CrearCommand(cnBD);
            dcSeleccionar = MotorBD.CrearCommand(cnBD);
            dcSeleccionarPago = MotorBD.CrearCommand(cnBD);
            dcFiltroPago = MotorBD.CrearCommand(cnBD);

            // Each CrearParam call gets the command and a column name, and the text it returns is
            // joined into the SQL. The methods later set values through ValorParam using these
            // same names, so a name changed here must be changed there too.
            dcInsertarPago.CommandText = @"INSERT INTO PETICIONPAGO_TH (CODPETICIONPAGO, CODPETICION, TOTALCONIVA, VALORIVA, IDPAGO, DESCRIPCIONPAGO, EMAIL, CLIENTETIPODOC, CLIENTENUMERODOC, CLIENTENOMBRE, CLIENTEAPELLIDO, CLIENTEINFO1, CLIENTEINFO2, CLIENTEINFO3, CODIGOSERVICIO, MULTICREDITOLISTA, MULTICREDITONITS, VALORESCONIVALISTA, VALORESIVALISTA, TOTALCODIGOSSERV, ESTADO, TRANSACCION, CONTADORDESCARGAS, FECHACREACION, FECHAMODIFICACION) VALUES (
                                        " + Motor.CrearParam(dcInsertarPago, "CODPETICIONPAGO") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "CODPETICION") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "TOTALCONIVA") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "VALORIVA") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "IDPAGO") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "DESCRIPCIONPAGO") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "EMAIL") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "CLIENTETIPODOC") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "CLIENTENUMERODOC") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "CLIENTENOMBRE") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "CLIENTEAPELLIDO") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "CLIENTEINFO1") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "CLIENTEINFO2") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "CLIENTEINFO3") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "CODIGOSERVICIO") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "MULTICREDITOLISTA") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "MULTICREDITONITS") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "VALORESCONIVALISTA") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "VALORESIVALISTA") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "TOTALCODIGOSSERV") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "ESTADO") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "TRANSACCION") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "CONTADORDESCARGAS") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "FECHACREACION") + @",
                                        " + Motor.CrearParam(dcInsertarPago, "FECHAMODIFICACION") + @"
                                        )";
            // Changes only TRANSACCION and FECHAMODIFICACION of the one request identified by
            // CODPETICIONPAGO.
            dcActualizarTransPago.CommandText = @"UPDATE PETICIONPAGO_TH 
                                                  SET TRANSACCION = " + Motor.CrearParam(dcActualizarTransPago, "TRANSACCION") + @", 
                                                      FECHAMODIFICACION = " + Motor.CrearParam(dcActualizarTransPago, "FECHAMODIFICACION") + @"
                                                  WHERE CODPETICIONPAGO = " + Motor.CrearParam(dcActualizarTransPago, "CODPETICIONPAGO");
            // Writes the state together with its error code, detail and response text, so all four
            // are replaced at once on each call.
            dcActualizarEstadoPago.CommandText = @"UPDATE PETICIONPAGO_TH
                                                   SET ESTADO = " + Motor.CrearParam(dcActualizarEstadoPago, "ESTADO") + @", 
                                                       ESTADOERROR = " + Motor.CrearParam(dcActualizarEstadoPago, "ESTADOERROR") + @", 
                                                       ESTADODETALLE = " + Motor.CrearParam(dcActualizarEstadoPago, "ESTADODETALLE") + @", 
                                                       ESTADORESPUESTA = " + Motor.CrearParam(dcActualizarEstadoPago, "ESTADORESPUESTA") + @", 
                                                       FECHAMODIFICACION = " + Motor.CrearParam(dcActualizarEstadoPago, "FECHAMODIFICACION") + @"
                                                   WHERE CODPETICIONPAGO = " + Motor.CrearParam(dcActualizarEstadoPago, "CODPETICIONPAGO");
            // The counter is raised in SQL rather than from a value read first, and only for rows
            // of the request in state 'H'. If the request has several 'H' rows, each of them is
            // raised by one. If it has none, nothing changes.
            dcActualizarDescargas.CommandText = @"UPDATE PETICIONPAGO_TH
                                                  SET CONTADORDESCARGAS = CONTADORDESCARGAS + 1
                                                  WHERE CODPETICION = " + Motor.CrearParam(dcActualizarDescargas, "CODPETICION") + @" AND
                                                        ESTADO = 'H'";
            // Reads the full request row, including the three state detail columns that the insert
            // leaves out, by its generated key.
            dcSeleccionarPago.CommandText = @"
                                    SELECT  CODPETICIONPAGO,
                                            CODPETICION,
                                            TOTALCONIVA,
                                            VALORIVA,
                                            IDPAGO,
                                            DESCRIPCIONPAGO,
                                            EMAIL,
                                            CLIENTETIPODOC,
                                            CLIENTENUMERODOC,
                                            CLIENTENOMBRE,
                                            CLIENTEAPELLIDO,
                                            CLIENTEINFO1,
                                            CLIENTEINFO2,
                                            CLIENTEINFO3,
                                            CODIGOSERVICIO,
                                            MULTICREDITOLISTA,
                                            MULTICREDITONITS,
                                            VALORESCONIVALISTA,
                                            VALORESIVALISTA,
                                            TOTALCODIGOSSERV,
                                            ESTADO,
                                            TRANSACCION,
                                            ESTADOERROR,
                                            ESTADODETALLE,
                                            ESTADORESPUESTA,
                                            CONTADORDESCARGAS,
                                            FECHACREACION,
                                            FECHAMODIFICACION
                                    FROM PETICIONPAGO_TH
                                    WHERE CODPETICIONPAGO = " + Motor.CrearParam(dcSeleccionarPago, "CODPETICIONPAGO");
            // Loads the gateway settings for one connection code, including LIMITEDESCARGAS, which
            // ObtenerDescargasDisponibles treats as unlimited when it is 0.
            dcSeleccionar.CommandText = @"SELECT CODPASARELAPAGO, 
                                                 CODCONEXION, 
                                                 IDTIENDA, 
                                                 IVA, 
                                                 CLAVE,
                                                 CODIGOSERVICIO,
                                                 RUTAPASARELA,
                                                 USUARIOPASARELA,
                                                 CODIGOPASARELA,
                                                 LIMITEDESCARGAS
                                          FROM PASARELAPAGO_TH
                                          WHERE CODCONEXION = " + Motor.CrearParam(dcSeleccionar, "CODCONEXION");
        }

        /// <summary>Función encargada de insertar un pago de cuenta cobro</summary>
        /// <param name="Modelo">Modelo que contiene los datos del pago a insertar.</param>
        /// <returns>Objeto con los datos del pago insertado.</returns>
        public PasarelaPagoDs.PETICIONPAGO_THRow InsertarPago(PasarelaPagoDs.PETICIONPAGO_THRow Modelo)
        {
            // The key comes from Motor.ValorSecuencia and is written back into Modelo, so the
            // returned row carries the key that was stored.
            Modelo.CODPETICIONPAGO = (decimal)Motor.ValorSecuencia("PETICIONPAGO_TH");
            Motor.ValorParam(dcInsertarPago, "CODPETICIONPAGO", Modelo.CODPETICIONPAGO);
            Motor.ValorParam(dcInsertarPago, "CODPETICION", Modelo.CODPETICION);
            Motor.ValorParam(dcInsertarPago, "TOTALCONIVA", Modelo.TOTALCONIVA);
            Motor.ValorParam(dcInsertarPago, "VALORIVA", Modelo.VALORIVA);
            Motor.ValorParam(dcInsertarPago, "IDPAGO", Modelo.IDPAGO);
            Motor.ValorParam(dcInsertarPago, "DESCRIPCIONPAGO", Modelo.DESCRIPCIONPAGO);
            // Optional columns go through an Is...Null check and are sent as DBNull.Value when
            // unset. CODPETICION, the amounts, IDPAGO, DESCRIPCIONPAGO, CODIGOSERVICIO, ESTADO and
            // CONTADORDESCARGAS are read directly, so they must be set on Modelo.
            Motor.ValorParam(dcInsertarPago, "EMAIL", !Modelo.IsEMAILNull() ? Modelo.EMAIL : (object)DBNull.Value);
            Motor.ValorParam(dcInsertarPago, "CLIENTETIPODOC", !Modelo.IsCLIENTETIPODOCNull() ? Modelo.CLIENTETIPODOC : (object)DBNull.Value);
            Motor.ValorParam(dcInsertarPago, "CLIENTENUMERODOC", !Modelo.IsCLIENTENUMERODOCNull() ? Modelo.CLIENTENUMERODOC : (object)DBNull.Value);
            Motor.ValorParam(dcInsertarPago, "CLIENTENOMBRE", !Modelo.IsCLIENTENOMBRENull() ? Modelo.CLIENTENOMBRE : (object)DBNull.Value);
            Motor.ValorParam(dcInsertarPago, "CLIENTEAPELLIDO", !Modelo.IsCLIENTEAPELLIDONull() ? Modelo.CLIENTEAPELLIDO : (object)DBNull.Value);
            Motor.ValorParam(dcInsertarPago, "CLIENTEINFO1", !Modelo.IsCLIENTEINFO1Null() ? Modelo.CLIENTEINFO1 : (object)DBNull.Value);
            Motor.ValorParam(dcInsertarPago, "CLIENTEINFO2", !Modelo.IsCLIENTEINFO2Null() ? Modelo.CLIENTEINFO2 : (object)DBNull.Value);
            Motor.ValorParam(dcInsertarPago, "CLIENTEINFO3", !Modelo.IsCLIENTEINFO3Null() ? Modelo.CLIENTEINFO3 : (object)DBNull.Value);
            Motor.ValorParam(dcInsertarPago, "CODIGOSERVICIO", Modelo.CODIGOSERVICIO);
            Motor.ValorParam(dcInsertarPago, "MULTICREDITOLISTA", !Modelo.IsMULTICREDITOLISTANull() ? Modelo.MULTICREDITOLISTA : (object)DBNull.Value);
            Motor.ValorParam(dcInsertarPago, "MULTICREDITONITS", !Modelo.IsMULTICREDITONITSNull() ? Modelo.MULTICREDITONITS : (object)DBNull.Value);
            Motor.ValorParam(dcInsertarPago, "VALORESCONIVALISTA", !Modelo.IsVALORESCONIVALISTANull() ? Modelo.VALORESCONIVALISTA : (object)DBNull.Value);
            Motor.ValorParam(dcInsertarPago, "VALORESIVALISTA", !Modelo.IsVALORESIVALISTANull() ? Modelo.VALORESIVALISTA : (object)DBNull.Value);
            Motor.ValorParam(dcInsertarPago, "TOTALCODIGOSSERV", Modelo.IsTOTALCODIGOSSERVNull() ? (object)DBNull.Value : Modelo.TOTALCODIGOSSERV);
            Motor.ValorParam(dcInsertarPago, "ESTADO", Modelo.ESTADO);
            Motor.ValorParam(dcInsertarPago, "TRANSACCION", !Modelo.IsTRANSACCIONNull() ? Modelo.TRANSACCION : (object)DBNull.Value);
            Motor.ValorParam(dcInsertarPago, "CONTADORDESCARGAS", Modelo.CONTADORDESCARGAS);
            // The assignment inside the argument stores one DateTime.Now in both the row and the
            // parameter, so the returned row matches the stored creation date.
            Motor.ValorParam(dcInsertarPago, "FECHACREACION", Modelo.FECHACREACION = DateTime.Now);
            // A new request is always stored with no modification date, whatever Modelo holds.
            Motor.ValorParam(dcInsertarPago, "FECHAMODIFICACION", DBNull.Value);
            Motor.EjecutarNoQuery(dcInsertarPago);

            // Serializing has to come after EjecutarNoQuery because SerializarJsonPago overwrites
            // null columns on Modelo. Done earlier, those placeholders (for example -1 in
            // CLIENTETIPODOC) would be the values written to the table.
            string sJson = SerializarJsonPago(Modelo);
            Motor.Auditoria.Pista("HG", "PETICIONPAGO_TH", "I", sJson);

            return Modelo;
        }
        /// <summary>Función encargada de actualizar la transaccion del pago</summary>
        /// <param name="Modelo">Pago a actualizar</param>
        /// <returns>Objeto pago de cuenta cobro actualizado</returns>
        public PasarelaPagoDs.PETICIONPAGO_THRow ActualizarTransaccionPago(PasarelaPagoDs.PETICIONPAGO_THRow Modelo)
        {
            // The stored row is read before the update so the audit entry can hold the earlier
            // values. It uses the overload that writes no "S" audit entry of its own. It returns
            // null while a SqlClient transaction is active, and then the old JSON is an empty
            // string.
            PasarelaPagoDs.PETICIONPAGO_THRow MAntiguo = SeleccionarPago(Modelo, true);
            string sJsonAntiguo = SerializarJsonPago(MAntiguo);

            // TRANSACCION is passed as it stands, without the null check used in InsertarPago.
            Motor.ValorParam(dcActualizarTransPago, "TRANSACCION", Modelo.TRANSACCION);
            // The same timestamp is set on Modelo and sent to the database.
            Motor.ValorParam(dcActualizarTransPago, "FECHAMODIFICACION", Modelo.FECHAMODIFICACION = DateTime.Now);
            Motor.ValorParam(dcActualizarTransPago, "CODPETICIONPAGO", Modelo.CODPETICIONPAGO);
            Motor.EjecutarNoQuery(dcActualizarTransPago);

            // MAntiguo is reused to hold the row as it reads after the update. Because it is a
            // separate row, SerializarJsonPago fills its placeholders there and not on Modelo.
            MAntiguo = SeleccionarPago(Modelo, true);
            string sJsonNuevo = SerializarJsonPago(MAntiguo);
            // The new JSON is passed before the old one.
            Motor.Auditoria.Pista("HG", "PETICIONPAGO_TH", "U", sJsonNuevo, sJsonAntiguo);

            return Modelo;
        }

        /// <summary>Función encargada de actualizar el estado del pago</summary>
        /// <param name="Modelo">Pago a actualizar</param>
        /// <returns>Objeto pago de cuenta cobro actualizado</returns>
        public PasarelaPagoDs.PETICIONPAGO_THRow ActualizarEstadoPago(PasarelaPagoDs.PETICIONPAGO_THRow Modelo)
        {
            // Same snapshot, update and snapshot sequence as ActualizarTransaccionPago, here
            // covering the state columns.
            PasarelaPagoDs.PETICIONPAGO_THRow MAntiguo = SeleccionarPago(Modelo, true);
            string sJsonAntiguo = SerializarJsonPago(MAntiguo);

            Motor.ValorParam(dcActualizarEstadoPago, "ESTADO", Modelo.ESTADO);
            // ESTADOERROR, ESTADODETALLE and ESTADORESPUESTA are passed without the Is...Null
            // checks used in InsertarPago, so Modelo is expected to have them set.
            Motor.ValorParam(dcActualizarEstadoPago, "ESTADOERROR", Modelo.ESTADOERROR);
            Motor.ValorParam(dcActualizarEstadoPago, "ESTADODETALLE", Modelo.ESTADODETALLE);
            Motor.ValorParam(dcActualizarEstadoPago, "ESTADORESPUESTA", Modelo.ESTADORESPUESTA);
            Motor.ValorParam(dcActualizarEstadoPago, "FECHAMODIFICACION", Modelo.FECHAMODIFICACION = DateTime.Now);
            Motor.ValorParam(dcActualizarEstadoPago, "CODPETICIONPAGO", Modelo.CODPETICIONPAGO);
            Motor.EjecutarNoQuery(dcActualizarEstadoPago);

            MAntiguo = SeleccionarPago(Modelo, true);
            string sJsonNuevo = SerializarJsonPago(MAntiguo);
            Motor.Auditoria.Pista("HG", "PETICIONPAGO_TH", "U", sJsonNuevo, sJsonAntiguo);

            return Modelo;
        }
        /// <summary>Función encargada de actualizar descargas por peticion</summary>
        /// <param name="dCodPeticion">Codigo de la peticion.</param>
        public void ActualizarDescarga(decimal dCodPeticion)
        {
            // No audit entry is written and nothing reports how many rows changed, so a request
            // with no 'H' rows passes silently.
            Motor.ValorParam(dcActualizarDescargas, "CODPETICION", dCodPeticion);

            Motor.EjecutarNoQuery(dcActualizarDescargas);
        }

        /// <summary>Función encargada de obtener la pasarela</summary>
        /// <param name="Modelo">Modelo de la pasarela</param>
        public PasarelaPagoDs.PASARELAPAGO_THRow Seleccionar(PasarelaPagoDs.PASARELAPAGO_THRow Modelo)
        {
            // The lookup is by CODCONEXION only. If several gateway rows share it, only the first
            // one loaded is returned.
            PasarelaPagoDs.PASARELAPAGO_THDataTable dtPaginaDataTable = new PasarelaPagoDs.PASARELAPAGO_THDataTable();
            Motor.ValorParam(dcSeleccionar, "CODCONEXION", Modelo.CODCONEXION);
            Motor.CargarDatos(dtPaginaDataTable, dcSeleccionar);

            // The audit entry records the lookup model that was passed in, not the row that was
            // found.
            string sJson = SerializarJson(Modelo);
            Motor.Auditoria.Pista("HG", "PASARELAPAGO_TH", "S", sJson);

            // FirstOrDefault gives null when no gateway row matches the connection code.
            return dtPaginaDataTable.FirstOrDefault();
        }

        /// <summary>
        /// This overload writes an "S" audit entry. SerializarJsonPago fills the null columns of
        /// the caller's Modelo with placeholders, so after the call the caller's row has, for
        /// example, -1 where CLIENTETIPODOC was null. The parameter has already been taken from
        /// Modelo at that point, so the query is not affected.
        /// </summary>
        public PasarelaPagoDs.PETICIONPAGO_THRow SeleccionarPago(PasarelaPagoDs.PETICIONPAGO_THRow Modelo)
        {
            PasarelaPagoDs.PETICIONPAGO_THDataTable dtDataTable = new PasarelaPagoDs.PETICIONPAGO_THDataTable();
            Motor.ValorParam(dcSeleccionarPago, "CODPETICIONPAGO", Modelo.CODPETICIONPAGO);
            Motor.CargarDatos(dtDataTable, dcSeleccionarPago);

            string sJson = SerializarJsonPago(Modelo);
            Motor.Auditoria.Pista("HG", "PETICIONPAGO_TH", "S", sJson);

            return dtDataTable.FirstOrDefault();
        }
        /// <summary>
        /// Reads without writing an audit entry. The body does not read the bool argument.
        /// </summary>
        public PasarelaPagoDs.PETICIONPAGO_THRow SeleccionarPago(PasarelaPagoDs.PETICIONPAGO_THRow Modelo, bool auditoriaConsulta)
        {
            // The query runs unless the provider is SqlClient and Motor has a transaction active,
            // in which case null is returned. With any other provider it always runs.
            if (this.Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient || (this.Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !this.Motor.TransaccionActiva))
            {
                PasarelaPagoDs.PETICIONPAGO_THDataTable dtDataTable = new PasarelaPagoDs.PETICIONPAGO_THDataTable();
                Motor.ValorParam(dcSeleccionarPago, "CODPETICIONPAGO", Modelo.CODPETICIONPAGO);
                Motor.CargarDatos(dtDataTable, dcSeleccionarPago);

                return dtDataTable.FirstOrDefault();
            }
            else
                return null;
        }
        /// <summary>
        /// Lists requests by state. With bFiltrarHistorico true it returns state 'H' only, and
        /// otherwise states 'I' and 'P'. Newest rows come first.
        /// </summary>
        public PasarelaPagoDs.PETICIONPAGO_THDataTable FiltrarPago(PasarelaPagoDs.PETICIONPAGO_THRow Modelo, bool bFiltrarHistorico = false)
        {
            // The SQL and parameters are rebuilt on every call. Clearing first stops parameters
            // from an earlier filter from piling up on the shared command.
            dcFiltroPago.Parameters.Clear();
            // This column list does not include ESTADOERROR, ESTADODETALLE or ESTADORESPUESTA, so
            // the returned rows carry no values for them, unlike SeleccionarPago.
            dcFiltroPago.CommandText = @"
                                    SELECT  CODPETICIONPAGO,
                                            CODPETICION,
                                            TOTALCONIVA,
                                            VALORIVA,
                                            IDPAGO,
                                            DESCRIPCIONPAGO,
                                            EMAIL,
                                            CLIENTETIPODOC,
                                            CLIENTENUMERODOC,
                                            CLIENTENOMBRE,
                                            CLIENTEAPELLIDO,
                                            CLIENTEINFO1,
                                            CLIENTEINFO2,
                                            CLIENTEINFO3,
                                            CODIGOSERVICIO,
                                            MULTICREDITOLISTA,
                                            MULTICREDITONITS,
                                            VALORESCONIVALISTA,
                                            VALORESIVALISTA,
                                            TOTALCODIGOSSERV,
                                            ESTADO,
                                            TRANSACCION,
                                            CONTADORDESCARGAS,
                                            FECHACREACION,
                                            FECHAMODIFICACION
                                    FROM PETICIONPAGO_TH
                                    WHERE ESTADO " + (bFiltrarHistorico ? " = 'H'" : " IN ('I', 'P')");

            // CODPETICION takes priority. For example, CODPETICION 15 with a TRANSACCION set
            // filters by CODPETICION alone, while CODPETICION 0 with a TRANSACCION set filters by
            // TRANSACCION.
            if (Modelo.CODPETICION > 0)
            {
                dcFiltroPago.CommandText += @" AND
                                      CODPETICION = " + Motor.CrearParam(dcFiltroPago, "CODPETICION", Modelo.CODPETICION);
            }
            else if (!string.IsNullOrWhiteSpace(Modelo.TRANSACCION))
            {
                dcFiltroPago.CommandText += @" AND
                                      TRANSACCION = " + Motor.CrearParam(dcFiltroPago, "TRANSACCION", Modelo.TRANSACCION);
            }
            else
            {
                // When neither criterion is given, the always-false condition returns an empty
                // table instead of every request in the chosen states.
                dcFiltroPago.CommandText += @" AND
                                      1 = 2";
            }
            dcFiltroPago.CommandText += @"
                                    ORDER BY FECHACREACION DESC";

            PasarelaPagoDs.PETICIONPAGO_THDataTable dtbDato = new PasarelaPagoDs.PETICIONPAGO_THDataTable();
            // Here CrearParam is also given the value, so no separate ValorParam step is needed
            // before loading.
            Motor.CargarDatos(dtbDato, dcFiltroPago, false);
            return dtbDato;
        }
        /// <summary>Función encargada de verificar las descargas disponibles para un pago</summary>
        /// <param name="dCodPeticion">Codigo de la peticion.</param>
        /// <param name="sCodConexion">Codigo de la conexion.</param>
        /// <returns>Deuelve las descargas disponibles o -1 si es ilimitado.</returns>
        public int ObtenerDescargasDisponibles(decimal dCodPeticion, string sCodConexion)
        {
            // A new command is created for each call and disposed by the using block. The shared
            // connection stays open for the other commands.
            using (IDbCommand dcDescargasDisponibles = Motor.CrearCommand(cnBD))
            {
                // The gateway row is chosen by connection code alone, and the join does not tie it
                // to the request. With LIMITEDESCARGAS 5 and two 'H' rows whose counters are 2 and
                // 1, the result is 5 - 3 = 2. With LIMITEDESCARGAS 0 it is -1. A sum above the
                // limit also gives a negative number: limit 2 and sum 3 gives -1, the same value
                // as unlimited.
                dcDescargasDisponibles.CommandText = @"
                        SELECT CASE WHEN PS.LIMITEDESCARGAS = 0 THEN -1 ELSE PS.LIMITEDESCARGAS - SUM(CONTADORDESCARGAS) END DESCARGASDISPONIBLES
                        FROM PETICIONPAGO_TH PP
                        INNER JOIN PETICION_TH P ON P.CODPETICION = PP.CODPETICION
                        INNER JOIN PASARELAPAGO_TH PS ON PS.CODCONEXION = " + Motor.CrearParam(dcDescargasDisponibles, "CODCONEXION", sCodConexion) + @"
                        WHERE PP.ESTADO = 'H' AND
                              PP.CODPETICION = " + Motor.CrearParam(dcDescargasDisponibles, "CODPETICION", dCodPeticion) + @" 
                        GROUP BY PS.LIMITEDESCARGAS";

                // Convert.ToInt32 throws OverflowException if the scalar is outside the int range.
                int iDescargasDisponibles = Convert.ToInt32(Motor.LeerEscalar(dcDescargasDisponibles, -1));
                return iDescargasDisponibles;
            }
        }
        /// <summary>
        /// Passes the gateway row straight to the audit serializer, without the null replacement
        /// that SerializarJsonPago applies to request rows.
        /// </summary>
        string SerializarJson(PasarelaPagoDs.PASARELAPAGO_THRow Modelo)
        {
            string sJson = Motor.Auditoria.SerializarJson(Modelo);
            return sJson;
        }
        /// <summary>
        /// Fills each null column on the passed row with a placeholder before serializing: empty
        /// string for text, -1 for CLIENTETIPODOC, CLIENTENUMERODOC and TOTALCODIGOSSERV, 0 for
        /// ESTADOERROR and DateTime.MinValue for FECHAMODIFICACION. The row itself is changed, so
        /// the caller sees these placeholders afterwards, and the audit JSON cannot tell a null
        /// from a stored -1, 0 or empty value. A null row gives an empty string.
        /// </summary>
        string SerializarJsonPago(PasarelaPagoDs.PETICIONPAGO_THRow Modelo)
        {
            if (Modelo == null) return string.Empty;
            if (Modelo.IsEMAILNull()) Modelo.EMAIL = string.Empty;
            if (Modelo.IsCLIENTETIPODOCNull()) Modelo.CLIENTETIPODOC = -1;
            if (Modelo.IsCLIENTENUMERODOCNull()) Modelo.CLIENTENUMERODOC = -1;
            if (Modelo.IsCLIENTENOMBRENull()) Modelo.CLIENTENOMBRE = string.Empty;
            if (Modelo.IsCLIENTEAPELLIDONull()) Modelo.CLIENTEAPELLIDO = string.Empty;
            if (Modelo.IsCLIENTEINFO1Null()) Modelo.CLIENTEINFO1 = string.Empty;
            if (Modelo.IsCLIENTEINFO2Null()) Modelo.CLIENTEINFO2 = string.Empty;
            if (Modelo.IsCLIENTEINFO3Null()) Modelo.CLIENTEINFO3 = string.Empty;
            if (Modelo.IsMULTICREDITOLISTANull()) Modelo.MULTICREDITOLISTA = string.Empty;
            if (Modelo.IsMULTICREDITONITSNull()) Modelo.MULTICREDITONITS = string.Empty;
            if (Modelo.IsVALORESCONIVALISTANull()) Modelo.VALORESCONIVALISTA = string.Empty;
            if (Modelo.IsVALORESIVALISTANull()) Modelo.VALORESIVALISTA = string.Empty;
            if (Modelo.IsTOTALCODIGOSSERVNull()) Modelo.TOTALCODIGOSSERV = -1;
            if (Modelo.IsTRANSACCIONNull()) Modelo.TRANSACCION = string.Empty;
            if (Modelo.IsESTADOERRORNull()) Modelo.ESTADOERROR = 0;
            if (Modelo.IsESTADODETALLENull()) Modelo.ESTADODETALLE = string.Empty;
            if (Modelo.IsESTADORESPUESTANull()) Modelo.ESTADORESPUESTA = string.Empty;
            if (Modelo.IsFECHAMODIFICACIONNull()) Modelo.FECHAMODIFICACION = DateTime.MinValue;
            string sJson = Motor.Auditoria.SerializarJson(Modelo);
            return sJson;
        }
    }
}
