/*
 * Keeps the evaluation models: it inserts them, changes their description, deletes them and loads
 * them by code. Each of these uses a command built once in the constructor on a single shared
 * connection, with the parameter values set on every call. The write methods check the permission
 * first and write the audit entry after executing. Seleccionar fills the typed dataset's
 * EvaluacionModelo_TED table, which DataSource returns. CargarFiltro instead returns a new command
 * that holds only AND conditions, for a filter control to append to its own query.
 */
using System;
using System.Data;

using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Modelos de evaluacion de EvaluacionModelo_TED (ModeloEvaluacionUC, EvaluacionModeloFltUC, EvaluacionModeloAtributoUC,
    /// EvaluacionModeloPrc): un modelo por clase y tipo de evaluacion, cargo y nivel del cargo, con el manual de funciones
    /// opcional; sus atributos estan en EvaluacionModeloAtributo_TED (EvaluacionModeloAtributoBD).
    /// </summary>
    public class EvaluacionModeloBD : BaseBD
    {
        /// <summary>
        /// Holds the model rows loaded by Seleccionar; DataSource reads its EvaluacionModelo_TED
        /// table.
        /// </summary>
        EvaluacionModeloDs dsEvaluacionModelo;
        IDbConnection cnBD;
        IDbCommand dcIns;
        IDbCommand dcUpd;
        IDbCommand dcDel;
        IDbCommand dcSel;

        public EvaluacionModeloBD(Motor MotorBD) : base(MotorBD)
        {
            dsEvaluacionModelo = new EvaluacionModeloDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);

            dcIns.CommandText = "Insert into EvaluacionModelo_TED(CodModelo,Descripcion,CodEvaluacionClase,CodEvaluacionTipo,CodCargoEmpresa,NivelCargoEmpresa,CodManualCargo) values(" +
                Motor.CrearParam(dcIns, "CodModelo") + "," +
                Motor.CrearParam(dcIns, "Descripcion") + "," +
                Motor.CrearParam(dcIns, "CodEvaluacionClase") + "," +
                Motor.CrearParam(dcIns, "CodEvaluacionTipo") + "," +
                Motor.CrearParam(dcIns, "CodCargoEmpresa") + "," +
                Motor.CrearParam(dcIns, "NivelCargoEmpresa") + "," +
                Motor.CrearParam(dcIns, "CodManualCargo") + ")";

            // Only the description can change. Class, type, cargo, level and manual stay as they
            // were inserted.
            dcUpd.CommandText = "Update EvaluacionModelo_TED" +
                " set Descripcion=" + Motor.CrearParam(dcUpd, "Descripcion") +
                " where CodModelo=" + Motor.CrearParam(dcUpd, "CodModelo");

            dcDel.CommandText = "Delete from EvaluacionModelo_TED where CodModelo=" + Motor.CrearParam(dcDel, "CodModelo");

            dcSel.CommandText = "Select CodModelo,Descripcion,CodEvaluacionClase,CodEvaluacionTipo,CodCargoEmpresa,NivelCargoEmpresa,CodManualCargo from EvaluacionModelo_TED" +
                " where CodModelo=" + Motor.CrearParam(dcSel, "CodModelo");
        }

        public void Insertar(string CodModelo, string Descripcion, string CodEvaluacionClase, string CodEvaluacionTipo, string CodCargoEmpresa, int NivelCargoEmpresa, string CodManualCargo)
        {
            // The key text is used only for the audit entry.
            string Pk = " CodModelo=" + CodModelo;
            Motor.Seguridad.Permiso("EvaluacionModelo", "I");
            Motor.ValorParam(dcIns, "CodModelo", CodModelo);
            Motor.ValorParam(dcIns, "Descripcion", Descripcion);
            Motor.ValorParam(dcIns, "CodEvaluacionClase", CodEvaluacionClase);
            Motor.ValorParam(dcIns, "CodEvaluacionTipo", CodEvaluacionTipo);
            Motor.ValorParam(dcIns, "CodCargoEmpresa", CodCargoEmpresa);
            // The level arrives as an int, while the other codes are strings.
            Motor.ValorParam(dcIns, "NivelCargoEmpresa", NivelCargoEmpresa);
            // A null or empty manual code is stored as DBNull, so the model is saved with no
            // manual. The cast to object lets both branches of the conditional have the same type.
            Motor.ValorParam(dcIns, "CodManualCargo", string.IsNullOrEmpty(CodManualCargo) ? (object)DBNull.Value : CodManualCargo);
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("ED", "EvaluacionModelo", "I", Pk);
        }

        public void Actualizar(string CodModelo, string Descripcion)
        {
            string Pk = " CodModelo=" + CodModelo;
            Motor.Seguridad.Permiso("EvaluacionModelo", "U");
            Motor.ValorParam(dcUpd, "CodModelo", CodModelo);
            Motor.ValorParam(dcUpd, "Descripcion", Descripcion);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("ED", "EvaluacionModelo", "U", Pk);
        }

        public void Borrar(string CodModelo)
        {
            Motor.Seguridad.Permiso("EvaluacionModelo", "D");
            Motor.ValorParam(dcDel, "CodModelo", CodModelo);
            // Only the model row is deleted here; the model's rows in EvaluacionModeloAtributo_TED
            // are not touched by this command.
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("ED", "EvaluacionModelo", "D", " CodModelo=" + CodModelo);
        }

        public void Seleccionar(string CodModelo)
        {
            Motor.Seguridad.Permiso("EvaluacionModelo", "S");
            Motor.ValorParam(dcSel, "CodModelo", CodModelo);
            // The rows are loaded into the table named EvaluacionModelo_TED of the same dataset
            // instance that DataSource reads.
            Motor.CargarDatos(dsEvaluacionModelo, Motor.CrearDataAdapter(dcSel), "EvaluacionModelo_TED");
        }

        /// <summary>
        /// Las condiciones del filtro de modelos (cada una empieza con AND), para FiltroEstandarUC.CargarDatosCommand.
        /// </summary>
        public IDbCommand CargarFiltro(string CodModelo, string CodCargoEmpresa)
        {
            // A new command is created on each call, and the caller receives and owns it.
            IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);

            // A blank value adds no condition. Example: code "M1" with a blank cargo gives " AND
            // CODMODELO= " plus the parameter, and both blank give empty CommandText.
            if (!string.IsNullOrWhiteSpace(CodModelo))
                dcSelFiltro.CommandText += " AND CODMODELO= " + Motor.CrearParam(dcSelFiltro, "CODMODELO", CodModelo);
            if (!string.IsNullOrWhiteSpace(CodCargoEmpresa))
                dcSelFiltro.CommandText += " AND CODCARGOEMPRESA= " + Motor.CrearParam(dcSelFiltro, "CODCARGOEMPRESA", CodCargoEmpresa);

            return dcSelFiltro;
        }

        public DataTable DataSource
        {
            get { return dsEvaluacionModelo.Tables["EvaluacionModelo_TED"]; }
        }
    }
}
