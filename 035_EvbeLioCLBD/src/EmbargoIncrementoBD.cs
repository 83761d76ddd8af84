/*
 * Reads and writes EMBARGOINCREMENTO_TCL rows, keyed by NUMVINCULACION and NUMEMBARGO, and runs
 * two lookups for a vinculación's base salary and a frequency start date. The constructor builds
 * reusable commands on one shared connection. Each public write first checks a permission, then
 * fills the parameters by name, executes, and records an audit entry. Actualizar and Eliminar read
 * the stored row through the unaudited Seleccionar before executing, so the audit can show the
 * earlier state. A VALOR of -1 and a null VALOR stand for each other: writes send -1 as DBNull,
 * and serialization turns null back into -1.
 */
using System;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class EmbargoIncrementoBD : BaseBD
    {
        private IDbCommand dcInsertar;
        private IDbCommand dcActualizar;
        private IDbCommand dcEliminar;
        private IDbCommand dcSeleccionar;
        private IDbCommand dcFiltrar;
        private IDbConnection cnBD;

        public EmbargoIncrementoBD(Motor MotorBD) : base(MotorBD)
        {
            // All commands share this connection and live as fields, so each call overwrites the
            // parameter values left by the previous call on the same command.
            cnBD = Motor.CrearConnection();

            dcInsertar = MotorBD.CrearCommand(cnBD);
            dcActualizar = MotorBD.CrearCommand(cnBD);
            dcEliminar = MotorBD.CrearCommand(cnBD);
            dcSeleccionar = MotorBD.CrearCommand(cnBD);
            dcFiltrar = MotorBD.CrearCommand(cnBD);

            // CrearParam returns placeholder text that is spliced into the SQL, so the names used
            // here must match the names later passed to ValorParam.
            dcInsertar.CommandText = @"INSERT INTO EMBARGOINCREMENTO_TCL (NUMVINCULACION, NUMEMBARGO, CODINCREMENTOTIPO, VALOR, FECHA, FECHACREACION) VALUES (
                                        " + Motor.CrearParam(dcInsertar, "NUMVINCULACION") + ",\r\n" +
                                        @" " + Motor.CrearParam(dcInsertar, "NUMEMBARGO") + ",\r\n" +
                                        @" " + Motor.CrearParam(dcInsertar, "CODINCREMENTOTIPO") + ",\r\n" +
                                        @" " + Motor.CrearParam(dcInsertar, "VALOR") + ",\r\n" +
                                        @" " + Motor.CrearParam(dcInsertar, "FECHA") + ",\r\n" +
                                        @" " + Motor.CrearParam(dcInsertar, "FECHACREACION") + @"
                                        )";

            // The WHERE uses only the vinculación and embargo pair, so CODINCREMENTOTIPO can be
            // changed, and every row sharing that pair is updated.
            dcActualizar.CommandText = @"UPDATE EMBARGOINCREMENTO_TCL
                                         SET CODINCREMENTOTIPO = " + Motor.CrearParam(dcActualizar, "CODINCREMENTOTIPO") + ",\r\n" +
                                             @"VALOR = " + Motor.CrearParam(dcActualizar, "VALOR") + ",\r\n" +
                                             @"FECHA = " + Motor.CrearParam(dcActualizar, "FECHA") + ",\r\n" +
                                             @"FECHAMODIFICACION = " + Motor.CrearParam(dcActualizar, "FECHAMODIFICACION") + @"
                                         WHERE NUMVINCULACION = " + Motor.CrearParam(dcActualizar, "NUMVINCULACION") + " AND\r\n" +
                                             @"NUMEMBARGO = " + Motor.CrearParam(dcActualizar, "NUMEMBARGO");

            // Unlike the update and select, the delete also matches CODINCREMENTOTIPO, so it
            // removes only that increment type for the pair.
            dcEliminar.CommandText = @"DELETE EMBARGOINCREMENTO_TCL 
                                       WHERE NUMVINCULACION = " + Motor.CrearParam(dcEliminar, "NUMVINCULACION") + " AND\r\n" +
                                             @"NUMEMBARGO = " + Motor.CrearParam(dcEliminar, "NUMEMBARGO") + " AND\r\n" +
                                             @"CODINCREMENTOTIPO = " + Motor.CrearParam(dcEliminar, "CODINCREMENTOTIPO");

            dcSeleccionar.CommandText = @"SELECT NUMVINCULACION, 
                                                 NUMEMBARGO, 
                                                 CODINCREMENTOTIPO, 
                                                 VALOR,
                                                 FECHA, 
                                                 FECHACREACION, 
                                                 FECHAMODIFICACION
                                          FROM EMBARGOINCREMENTO_TCL
                                          WHERE NUMVINCULACION = " + Motor.CrearParam(dcSeleccionar, "NUMVINCULACION") + @" AND
                                                NUMEMBARGO = " + Motor.CrearParam(dcSeleccionar, "NUMEMBARGO");
        }
        
        public IncrementoDs.EMBARGOINCREMENTO_TCLRow Insertar(IncrementoDs.EMBARGOINCREMENTO_TCLRow Modelo)
        {
            Motor.Seguridad.Permiso("EMBARGOINCREMENTO_TCL", "I");

            // Parameter values are taken from the caller's row, which is also the object returned
            // and audited.
            Motor.ValorParam(dcInsertar, "NUMVINCULACION", Modelo.NUMVINCULACION);
            Motor.ValorParam(dcInsertar, "NUMEMBARGO", Modelo.NUMEMBARGO);
            Motor.ValorParam(dcInsertar, "CODINCREMENTOTIPO", Modelo.CODINCREMENTOTIPO);
            // Null or -1 is stored as NULL. For example, VALOR 250 is sent as 250, while VALOR -1
            // is sent as DBNull.
            Motor.ValorParam(dcInsertar, "VALOR", !Modelo.IsVALORNull() && Modelo.VALOR != -1 ? Modelo.VALOR : (object)DBNull.Value);
            Motor.ValorParam(dcInsertar, "FECHA", Modelo.FECHA);
            // The creation time is written onto the model itself, so the returned row and the
            // audit JSON carry the same local timestamp.
            Motor.ValorParam(dcInsertar, "FECHACREACION", Modelo.FECHACREACION = DateTime.Now);

            Motor.EjecutarNoQuery(dcInsertar);

            // Serialization mutates Modelo: a null VALOR becomes -1 and a null FECHAMODIFICACION
            // becomes DateTime.MinValue, so the returned row no longer reports them as null.
            string Parametros = SerializarJson(Modelo);
            Motor.Auditoria.Pista("CL", "EMBARGOINCREMENTO_TCL", "I", Parametros);

            return Modelo;
        }

        public IncrementoDs.EMBARGOINCREMENTO_TCLRow Actualizar(IncrementoDs.EMBARGOINCREMENTO_TCLRow Modelo)
        {
            Motor.Seguridad.Permiso("EMBARGOINCREMENTO_TCL", "U");
            
            Motor.ValorParam(dcActualizar, "NUMVINCULACION", Modelo.NUMVINCULACION);
            Motor.ValorParam(dcActualizar, "NUMEMBARGO", Modelo.NUMEMBARGO);
            Motor.ValorParam(dcActualizar, "CODINCREMENTOTIPO", Modelo.CODINCREMENTOTIPO);
            Motor.ValorParam(dcActualizar, "VALOR", !Modelo.IsVALORNull() && Modelo.VALOR != -1 ? Modelo.VALOR : (object)DBNull.Value);
            Motor.ValorParam(dcActualizar, "FECHA", Modelo.FECHA);
            Motor.ValorParam(dcActualizar, "FECHAMODIFICACION", Modelo.FECHAMODIFICACION = DateTime.Now);

            // The prior row must be read before the update runs, or the audit would capture the
            // new values. With OracleClient inside an active transaction this returns null, and
            // Previo stays empty.
            IncrementoDs.EMBARGOINCREMENTO_TCLRow FilaPrevia = Seleccionar(Modelo, true);
            string Previo = FilaPrevia != null ? SerializarJson(FilaPrevia) : string.Empty;
            string Parametros = SerializarJson(Modelo);

            Motor.EjecutarNoQuery(dcActualizar);
            
            Motor.Auditoria.Pista("CL", "EMBARGOINCREMENTO_TCL", "U", Parametros, Previo);

            return Modelo;
        }

        public bool Eliminar(IncrementoDs.EMBARGOINCREMENTO_TCLRow Modelo)
        {
            Motor.Seguridad.Permiso("EMBARGOINCREMENTO_TCL", "D");
            
            // Parameters come from the caller's key before Modelo may be replaced below.
            Motor.ValorParam(dcEliminar, "CODINCREMENTOTIPO", Modelo.CODINCREMENTOTIPO);
            Motor.ValorParam(dcEliminar, "NUMVINCULACION", Modelo.NUMVINCULACION);
            Motor.ValorParam(dcEliminar, "NUMEMBARGO", Modelo.NUMEMBARGO);

            // Modelo is replaced by the stored row when one is read, so the audit records the row
            // as it was rather than the caller's key.
            Modelo = Seleccionar(Modelo, true) ?? Modelo;

            string Parametros = SerializarJson(Modelo);

            Motor.EjecutarNoQuery(dcEliminar);
            
            Motor.Auditoria.Pista("CL", "EMBARGOINCREMENTO_TCL", "D", Parametros);

            // Returns true whatever number of rows the delete affected.
            return true;
        }

        public IncrementoDs.EMBARGOINCREMENTO_TCLRow Seleccionar(IncrementoDs.EMBARGOINCREMENTO_TCLRow Modelo)
        {
            IncrementoDs.EMBARGOINCREMENTO_TCLDataTable Tabla = new IncrementoDs.EMBARGOINCREMENTO_TCLDataTable();
            Motor.Seguridad.Permiso("EMBARGOINCREMENTO_TCL", "S");
            
            Motor.ValorParam(dcSeleccionar, "NUMVINCULACION", Modelo.NUMVINCULACION);
            Motor.ValorParam(dcSeleccionar, "NUMEMBARGO", Modelo.NUMEMBARGO);
            // This overload checks the select permission and is audited, unlike the two-argument
            // overload used internally by the update and delete.
            Motor.CargarDatos(Tabla, dcSeleccionar, true);

            string Parametros = SerializarJson(Modelo);
            Motor.Auditoria.Pista("CL", "EMBARGOINCREMENTO_TCL", "S", Parametros);

            // Returns null when no row matches the pair, and the first row when several match.
            return Tabla.FirstOrDefault();
        }

        public IncrementoDs.EMBARGOINCREMENTO_TCLRow Seleccionar(IncrementoDs.EMBARGOINCREMENTO_TCLRow Modelo, bool auditoriaConsulta)
        {
            IncrementoDs.EMBARGOINCREMENTO_TCLDataTable Tabla = new IncrementoDs.EMBARGOINCREMENTO_TCLDataTable();

            // The condition reduces to "not OracleClient, or no transaction active". Only Oracle
            // inside a transaction skips the query and yields null.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.OracleClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient && !Motor.TransaccionActiva))
            {
                Motor.ValorParam(dcSeleccionar, "NUMVINCULACION", Modelo.NUMVINCULACION);
                Motor.ValorParam(dcSeleccionar, "NUMEMBARGO", Modelo.NUMEMBARGO);
                Motor.CargarDatos(Tabla, dcSeleccionar, true);
            }
            
            return Tabla.FirstOrDefault();
        }

        private String SerializarJson(IncrementoDs.EMBARGOINCREMENTO_TCLRow Modelo)
        {
            // These sentinels mutate the row passed in, not a copy, so callers see the changed
            // values afterwards.
            if (Modelo.IsFECHAMODIFICACIONNull()) Modelo.FECHAMODIFICACION = DateTime.MinValue;
            if (Modelo.IsVALORNull()) Modelo.VALOR = -1;

            return Motor.Auditoria.SerializarJson(Modelo);
        }

        public decimal ObtenerBasicoVinculacion(decimal NumVinculacion)
        {
            using (var dcBasico = Motor.CrearCommand(cnBD))
            {
                // Picks BASICOENCARGO when it is present and non-zero, otherwise BASICO, for a
                // vinculación with state 1 and its detail row of TIPOREG 2.
                dcBasico.CommandText = @"SELECT 
                                    (CASE WHEN (VD.BASICOENCARGO IS NOT NULL AND VD.BASICOENCARGO != 0) THEN VD.BASICOENCARGO ELSE VD.BASICO END) BASICO
                                from
                                Vinculacion_TPP V
                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                                where
                                V.CodVinculacionEstado = 1
                                AND V.NUMVINCULACION=" + Motor.CrearParam(dcBasico, "NumVinculacion", NumVinculacion) + @"
                                AND VD.TIPOREG = 2";

                // The scalar is turned to text and parsed back with decimal.Parse. LeerEscalar
                // receives 0 as its second argument.
                return decimal.Parse(Motor.LeerEscalar(dcBasico, 0).ToString());
            }
        }
        
        public DateTime FechaIniFrecuenciaXVinculacion(decimal NumVinculacion)
        {
            string MetodoPagoVac = "FRECUEPAGOXMETODOVAC";
            // The query returns the alias code itself when ALIASNUMERODET_TH has it. Otherwise
            // "X", passed as LeerEscalar's second argument, is compared below.
            MetodoPagoVac = (Motor.LeerEscalar(@"SELECT DISTINCT(CODALIASNUMERO) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = '" + MetodoPagoVac + "'", "X")).ToString();

            using (var dcFecha = Motor.CrearCommand(cnBD))
            {
                if (MetodoPagoVac.Equals("X"))
                {
                    // Without the alias configuration, the latest FECHAINI across all frequencies
                    // is used.
                    dcFecha.CommandText = @"SELECT MAX(FECHAINI) FROM FRECUENCIA_TCL";
                }
                else
                {
                    // Maps the vinculación's vacation method through the alias rows (CODENTRADA to
                    // CODSALIDA) to a frequency and takes its start date.
                    dcFecha.CommandText = @"SELECT DISTINCT(F.fechaini) 
                         FROM VACACIONESMETODO_TCL V
                         INNER JOIN ALIASNUMERODET_TH A ON A.CODENTRADA = V.CODVACACIONESMETODO
                         INNER JOIN FRECUENCIA_TCL F ON A.CODSALIDA = F.CODFRECUENCIA
                         WHERE  A.CODALIASNUMERO = " + Motor.CrearParam(dcFecha, "CODALIASNUMERO", MetodoPagoVac) + @" AND 
                                A.CODENTRADA = (SELECT CODVACACIONESMETODO FROM VINCULACION_TPP WHERE NUMVINCULACION=" + Motor.CrearParam(dcFecha, "NUMVINCULACION", NumVinculacion) + ")";
                }

                // The scalar is parsed with DateTime.Parse. "" is passed as LeerEscalar's second
                // argument.
                return DateTime.Parse(Motor.LeerEscalar(dcFecha, "").ToString());
            }
        }

    }
}
