/*
 * Reads and writes rows of the DATODIGITALXEMBARGO_TCL table through four parameterized commands
 * that the constructor builds once, all sharing a single connection obtained from Motor. Each
 * public method sets parameter values by name on its command and hands it to Motor for execution
 * or for loading into a typed DataTable. Insertar, Eliminar, Filtrar and the one-argument
 * Seleccionar first call Motor.Seguridad.Permiso with a letter code ("I", "D" or "S"). Insertar,
 * Eliminar and the one-argument Seleccionar then write an audit record holding the row serialized
 * to JSON. Because the commands are instance fields, their parameter values persist between calls
 * on the same instance.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.Common;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.BD
{
    public class DatoDigitalXEmbargoBD : BaseBD
    {
        /// <summary>
        /// Each command is created once and reused, so a call overwrites the values left by the
        /// previous call rather than building a new command.
        /// </summary>
        IDbCommand dcInsertar;
        IDbCommand dcEliminar;
        IDbCommand dcSeleccionar;
        IDbCommand dcFiltrar;
        /// <summary>
        /// Shared by all four commands.
        /// </summary>
        IDbConnection cnBD;

        /// <summary>
        /// The SQL text and parameter placeholders are fixed here. The methods below only assign
        /// values, using the same names passed to CrearParam, so a name changed in one place must
        /// change in both.
        /// </summary>
        public DatoDigitalXEmbargoBD(Motor MotorBD)
            : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            dcInsertar = MotorBD.CrearCommand(cnBD);
            dcEliminar = MotorBD.CrearCommand(cnBD);
            dcSeleccionar = MotorBD.CrearCommand(cnBD);
            dcFiltrar = MotorBD.CrearCommand(cnBD);

            #region Crear
            dcInsertar.CommandText = @"INSERT INTO DATODIGITALXEMBARGO_TCL (CODDATODIGITALXEMBARGO, NUMVINCULACION, NUMEMBARGO, NOMBRE, ARCHIVO, KBYTES, FORMATO, FECHACREACION) VALUES (
                                        " + Motor.CrearParam(dcInsertar, "CODDATODIGITALXEMBARGO") + @",
                                        " + Motor.CrearParam(dcInsertar, "NUMVINCULACION") + @",
                                        " + Motor.CrearParam(dcInsertar, "NUMEMBARGO") + @",
                                        " + Motor.CrearParam(dcInsertar, "NOMBRE") + @",
                                        " + Motor.CrearParam(dcInsertar, "ARCHIVO") + @",
                                        " + Motor.CrearParam(dcInsertar, "KBYTES") + @",
                                        " + Motor.CrearParam(dcInsertar, "FORMATO") + @",
                                        " + Motor.CrearParam(dcInsertar, "FECHACREACION") +
                                        @"
                                        )";
            #endregion

            #region Eliminar

            // Removes at most the rows whose key matches; no other column takes part in the match.
            dcEliminar.CommandText = @"DELETE DATODIGITALXEMBARGO_TCL WHERE CODDATODIGITALXEMBARGO = " + Motor.CrearParam(dcEliminar, "CODDATODIGITALXEMBARGO");
            #endregion

            #region Seleccionar

            dcSeleccionar.CommandText = @"SELECT CODDATODIGITALXEMBARGO, 
                                                 NUMVINCULACION, 
                                                 NUMEMBARGO, 
                                                 NOMBRE,
                                                 ARCHIVO, 
                                                 KBYTES, 
                                                 FORMATO,
                                                 FECHACREACION
                                          FROM DATODIGITALXEMBARGO_TCL
                                          WHERE CODDATODIGITALXEMBARGO = " + Motor.CrearParam(dcSeleccionar, "CODDATODIGITALXEMBARGO");
            #endregion

            // Matches on both NUMVINCULACION and NUMEMBARGO together, so it can return several
            // rows, unlike the key lookup above.
            dcFiltrar.CommandText = @"SELECT CODDATODIGITALXEMBARGO, 
                                             NUMVINCULACION, 
                                             NUMEMBARGO, 
                                             NOMBRE,
                                             ARCHIVO, 
                                             KBYTES, 
                                             FORMATO,
                                             FECHACREACION
                                      FROM DATODIGITALXEMBARGO_TCL
                                      WHERE NUMVINCULACION = " + Motor.CrearParam(dcFiltrar, "NUMVINCULACION") + @" AND
                                            NUMEMBARGO = " + Motor.CrearParam(dcFiltrar, "NUMEMBARGO");
        }

        #region Insertar/Eliminar/Seleccionar

        /// <summary>
        /// Returns the same row object it received, now carrying the key it was stored under.
        /// </summary>
        public DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLRow Insertar(DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLRow Modelo)
        {
            //Seguridad
            Motor.Seguridad.Permiso("DATODIGITALXEMBARGO_TCL", "I");

            // The key comes from Motor.ValorSecuencia for this table and is cast to decimal, not
            // from the caller. It is written back into Modelo so that the insert, the audit JSON
            // and the returned row all carry it.
            Modelo.CODDATODIGITALXEMBARGO = (decimal)Motor.ValorSecuencia("DATODIGITALXEMBARGO_TCL");
            Motor.ValorParam(dcInsertar, "CODDATODIGITALXEMBARGO", Modelo.CODDATODIGITALXEMBARGO);
            Motor.ValorParam(dcInsertar, "NUMVINCULACION", Modelo.NUMVINCULACION);
            Motor.ValorParam(dcInsertar, "NUMEMBARGO", Modelo.NUMEMBARGO);
            Motor.ValorParam(dcInsertar, "NOMBRE", Modelo.NOMBRE);
            Motor.ValorParam(dcInsertar, "ARCHIVO", Modelo.ARCHIVO);
            Motor.ValorParam(dcInsertar, "KBYTES", Modelo.KBYTES);
            Motor.ValorParam(dcInsertar, "FORMATO", Modelo.FORMATO);
            // The creation date is taken from the clock at insert time. Modelo.FECHACREACION is
            // not updated, so the returned row and the audit JSON do not show the stored date.
            Motor.ValorParam(dcInsertar, "FECHACREACION", DateTime.Now);
            Motor.EjecutarNoQuery(dcInsertar);

            //Auditoria
            string sDatos = SerializarJson(Modelo);
            // Reached only after EjecutarNoQuery returns, so the audit follows the insert.
            Motor.Auditoria.Pista("CL", "DATODIGITALXEMBARGO_TCL", "I", sDatos);

            return Modelo;
        }

        public bool Eliminar(DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLRow Modelo)
        {
            //Seguridad
            Motor.Seguridad.Permiso("DATODIGITALXEMBARGO_TCL", "D");

            Motor.ValorParam(dcEliminar, "CODDATODIGITALXEMBARGO", Modelo.CODDATODIGITALXEMBARGO);

            // Serializes the caller's row as passed in, not a copy reread from the database.
            string sDatos = SerializarJson(Modelo);

            Motor.EjecutarNoQuery(dcEliminar);

            //Auditoria
            Motor.Auditoria.Pista("CL", "DATODIGITALXEMBARGO_TCL", "D", sDatos);

            // Returns true whenever execution completes, whether or not a matching row existed.
            return true;
        }

        public DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLRow Seleccionar(DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLRow Modelo)
        {
            DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLDataTable dtdatodigitalxembargo_tcl = new DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLDataTable();

            //Seguridad
            Motor.Seguridad.Permiso("DATODIGITALXEMBARGO_TCL", "S");

            Motor.ValorParam(dcSeleccionar, "CODDATODIGITALXEMBARGO", Modelo.CODDATODIGITALXEMBARGO);

            Motor.CargarDatos(dtdatodigitalxembargo_tcl, dcSeleccionar, true);

            string sDatos = SerializarJson(Modelo);

            //Auditoria
            Motor.Auditoria.Pista("CL", "DATODIGITALXEMBARGO_TCL", "S", sDatos);

            // Returns null when no row has the given key.
            return dtdatodigitalxembargo_tcl.FirstOrDefault();
        }

        /// <summary>
        /// Has no permission check and no audit. The query runs unless the provider is SqlClient
        /// with an active transaction, where it is skipped and null is returned. For example, an
        /// Oracle-style provider always queries, while SqlClient queries only when
        /// TransaccionActiva is false.
        /// </summary>
        public DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLRow Seleccionar(DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLRow Modelo, bool auditoriaConsulta)
        {
            DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLDataTable dtdatodigitalxembargo_tcl = new DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLDataTable();

            //Evitar generar error de transaccionalidad cuando todavía no hay datos guardados
            if ((Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient) ||
                (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !Motor.TransaccionActiva))
            {
                Motor.ValorParam(dcSeleccionar, "CODDATODIGITALXEMBARGO", Modelo.CODDATODIGITALXEMBARGO);

                Motor.CargarDatos(dtdatodigitalxembargo_tcl, dcSeleccionar, true);
            }

            // An empty table here, from a skipped or fruitless query, yields null.
            return dtdatodigitalxembargo_tcl.FirstOrDefault();
        }

        public DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLDataTable Filtrar(DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLRow Modelo)
        {
            DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLDataTable dtdatodigitalxembargo_tcl = new DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLDataTable();

            //Seguridad
            Motor.Seguridad.Permiso("DATODIGITALXEMBARGO_TCL", "S");
            Motor.ValorParam(dcFiltrar, "NUMVINCULACION", Modelo.NUMVINCULACION);
            Motor.ValorParam(dcFiltrar, "NUMEMBARGO", Modelo.NUMEMBARGO);

            Motor.CargarDatos(dtdatodigitalxembargo_tcl, dcFiltrar, true);

            // May be empty, and it is returned without an audit record.
            return dtdatodigitalxembargo_tcl;
        }

        string SerializarJson(DatoDigitalXEmbargoDs.DATODIGITALXEMBARGO_TCLRow Modelo)
        {
            // Delegates to Motor.Auditoria so all audit entries share its JSON format.
            return Motor.Auditoria.SerializarJson(Modelo);
        }

        #endregion

    }
}
