/*
 * Stores and reads the attributes attached to an evaluation model. The constructor opens one
 * connection and prepares the insert and delete commands once, and each call only sets their
 * parameter values. The query methods build a short-lived command on that same connection and fill
 * the shared dtDatos table, which Datos exposes, so each query replaces the previous result.
 * Insertar and Eliminar check the permission first, run the command, and then write an audit entry
 * with the key. ExisteCalificacionAtributos counts the ratings already given under the model, so a
 * caller can tell whether its attributes may still change.
 */
using System;
using System.Data;

using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Atributos de un modelo de evaluacion en EvaluacionModeloAtributo_TED (EvaluacionModeloAtributoUC): los asignados
    /// y los que el manual de funciones da al cargo y nivel del modelo y aun no tiene; EsCualificable dice si el
    /// atributo se califica.
    /// </summary>
    public class EvaluacionModeloAtributoBD : BaseBD
    {
        /// <summary>
        /// Shared by both query methods and cleared before each load, so a caller must read Datos
        /// before starting the next query.
        /// </summary>
        DataTable dtDatos;
        IDbConnection cnBD;
        IDbCommand dcIns;
        IDbCommand dcDel;

        public EvaluacionModeloAtributoBD(Motor MotorBD) : base(MotorBD)
        {
            dtDatos = new DataTable("Datos");
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);

            // The parameters are declared here with no values; Insertar fills them with ValorParam
            // on every call, so the same command object is reused for each insert.
            dcIns.CommandText = "Insert into EvaluacionModeloAtributo_TED(CodModelo,CodAtributo,EsCualificable) values(" +
                Motor.CrearParam(dcIns, "CodModelo") + "," +
                Motor.CrearParam(dcIns, "CodAtributo") + "," +
                Motor.CrearParam(dcIns, "EsCualificable") + ")";

            dcDel.CommandText = "Delete from EvaluacionModeloAtributo_TED where CodModelo=" + Motor.CrearParam(dcDel, "CodModelo") +
                " and CodAtributo=" + Motor.CrearParam(dcDel, "CodAtributo");
        }

        public void Insertar(string CodModelo, string CodAtributo, string EsCualificable)
        {
            // The key text is built before the insert and is used only for the audit entry.
            string Pk = " CodModelo=" + CodModelo + " CodAtributo=" + CodAtributo;
            // The permission check comes first, so parameters are set and the insert runs only
            // after it returns.
            Motor.Seguridad.Permiso("EvaluacionModeloAtributo", "I");
            Motor.ValorParam(dcIns, "CodModelo", CodModelo);
            // CodAtributo arrives as text but is bound as a decimal. Non-numeric text throws a
            // FormatException here, before anything is executed, and a null string converts to 0.
            Motor.ValorParam(dcIns, "CodAtributo", Convert.ToDecimal(CodAtributo));
            Motor.ValorParam(dcIns, "EsCualificable", EsCualificable);
            Motor.EjecutarNoQuery(dcIns);
            // The audit entry is written after EjecutarNoQuery returns, so it is recorded only
            // once the insert has run.
            Motor.Auditoria.Pista("ED", "EvaluacionModeloAtributo", "I", Pk);
        }

        public void Eliminar(string CodModelo, string CodAtributo)
        {
            Motor.Seguridad.Permiso("EvaluacionModeloAtributo", "D");
            Motor.ValorParam(dcDel, "CodModelo", CodModelo);
            // The attribute code is converted the same way as in Insertar, so the delete key
            // matches the decimal value that was stored.
            Motor.ValorParam(dcDel, "CodAtributo", Convert.ToDecimal(CodAtributo));
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("ED", "EvaluacionModeloAtributo", "D", " CodModelo=" + CodModelo + " CodAtributo=" + CodAtributo);
        }

        /// <summary>
        /// Los atributos del modelo (Datos): 0 codigo, 1 grupo, 2 tipo, 3 atributo, 4 EsCualificable.
        /// </summary>
        public void ConsultarAtributosAsignados(string CodModelo)
        {
            // The command is disposed at the end of the using block, but the shared connection
            // cnBD stays open for the object's other commands.
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                // Because these are inner joins, an assigned attribute with no matching attribute,
                // type or group row is left out. Rows come sorted by group, then type, then
                // attribute name.
                dc.CommandText = "Select ema.CodAtributo, ag.AtributoGrupo, at.Descripcion AtributoTipo, a.Atributo, ema.EsCualificable" +
                    " from EvaluacionModeloAtributo_TED ema" +
                    " inner join Atributo_TEO a on a.CodAtributo=ema.CodAtributo" +
                    " inner join AtributoTipo_TEO at on at.CodAtributoTipo=a.CodAtributoTipo" +
                    " inner join AtributoGrupo_TEO ag on ag.CodAtributoGrupo=at.CodAtributoGrupo" +
                    " where ema.CodModelo=" + Motor.CrearParam(dc, "CodModelo", CodModelo) +
                    " order by ag.AtributoGrupo, at.Descripcion, a.Atributo";

                // The table is cleared before loading so that rows from an earlier model or query
                // do not mix with the new ones.
                dtDatos.Clear();
                Motor.CargarDatos(dtDatos, dc);
            }
        }

        /// <summary>
        /// Los atributos del grupo y tipo dados que el manual de funciones asigna al cargo (y nivel) y que el modelo
        /// aun no tiene (Datos): 0 codigo, 1 atributo. Grupo, tipo, nivel y manual vacios no filtran.
        /// </summary>
        public void ConsultarAtributosPorAsignar(string CodModelo, string CodCargoEmpresa, string CodAtributoGrupo, string CodAtributoTipo, string NivelCargoEmpresa, string CodManualCargo)
        {
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                // The exists subquery is left open on purpose, so that the optional level and
                // manual conditions below are added inside it and restrict which cargo assignments
                // count.
                dc.CommandText = "Select a.CodAtributo, a.Atributo" +
                    " from Atributo_TEO a" +
                    " inner join AtributoTipo_TEO at on at.CodAtributoTipo=a.CodAtributoTipo" +
                    " where exists (Select 1 from AtributoCargoEmpresa_TEO ace where ace.CodAtributo=a.CodAtributo" +
                    " and ace.CodCargoEmpresa=" + Motor.CrearParam(dc, "CodCargoEmpresa", CodCargoEmpresa ?? string.Empty);

                // Example: a level of "2" adds ace.Nivel=2, so the attribute must be assigned to
                // the cargo at level 2. A blank level accepts an assignment at any level, and
                // non-numeric text throws in Convert.ToDecimal.
                if (!string.IsNullOrWhiteSpace(NivelCargoEmpresa))
                    dc.CommandText += " and ace.Nivel=" + Motor.CrearParam(dc, "Nivel", Convert.ToDecimal(NivelCargoEmpresa));
                if (!string.IsNullOrWhiteSpace(CodManualCargo))
                    dc.CommandText += " and ace.CodManualCargo=" + Motor.CrearParam(dc, "CodManualCargo", CodManualCargo);

                // This closes the exists subquery. The not exists clause drops attributes the
                // model already has, so once an attribute is inserted, a repeated call no longer
                // lists it.
                dc.CommandText += ")" +
                    " and not exists (Select 1 from EvaluacionModeloAtributo_TED ema where ema.CodAtributo=a.CodAtributo" +
                    " and ema.CodModelo=" + Motor.CrearParam(dc, "CodModelo", CodModelo) + ")";

                // The group and type filters come after both subqueries, so they apply to the
                // outer attribute row and not to the cargo assignment.
                if (!string.IsNullOrWhiteSpace(CodAtributoGrupo))
                    dc.CommandText += " and at.CodAtributoGrupo=" + Motor.CrearParam(dc, "CodAtributoGrupo", Convert.ToDecimal(CodAtributoGrupo));
                if (!string.IsNullOrWhiteSpace(CodAtributoTipo))
                    dc.CommandText += " and a.CodAtributoTipo=" + Motor.CrearParam(dc, "CodAtributoTipo", Convert.ToDecimal(CodAtributoTipo));

                // The list is sorted by attribute name.
                dc.CommandText += " order by a.Atributo";

                dtDatos.Clear();
                Motor.CargarDatos(dtDatos, dc);
            }
        }

        /// <summary>
        /// Cuantas calificaciones de atributos tienen las evaluaciones hechas con el modelo (0: sus atributos se pueden
        /// cambiar).
        /// </summary>
        public decimal ExisteCalificacionAtributos(string CodModelo)
        {
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                // Ratings are matched to the evaluations view on evaluation, employee and sequence
                // together, so only ratings from evaluations that use this model are counted.
                dc.CommandText = "Select count(1) from EvaluacionEmpleadoAtributo_TED eea" +
                    " inner join EvaluacionEmpleado2_VED ee on ee.CodEvaluacion=eea.CodEvaluacion and ee.CodEmpleado=eea.CodEmpleado and ee.Secuencia=eea.Secuencia" +
                    " where ee.CodModelo=" + Motor.CrearParam(dc, "CodModelo", CodModelo);

                // A count query always returns one row. The 0 passed to LeerEscalar is its
                // default, and the result is converted to decimal for the caller.
                return Convert.ToDecimal(Motor.LeerEscalar(dc, 0));
            }
        }

        /// <summary>
        /// This returns the same table instance every time, so a reference kept by a caller also
        /// sees the rows of later queries.
        /// </summary>
        public DataTable Datos
        {
            get { return dtDatos; }
        }
    }
}
