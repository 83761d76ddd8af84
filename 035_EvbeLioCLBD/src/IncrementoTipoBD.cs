/*
 * Handles insert, update, delete, select and filtered reads on INCREMENTOTIPO_TCL rows, using one
 * connection and five commands that are built once in the constructor and reused on every call.
 * Insertar, Actualizar and Eliminar each check a permission through Motor.Seguridad.Permiso,
 * assign parameter values by name, execute the command and record an audit trail through
 * Motor.Auditoria.Pista. Actualizar and Eliminar first read the stored row through the
 * two-argument Seleccionar, so the audit can keep the values from before the change. Because the
 * commands are fields, a parameter value stays on its command until a later call overwrites it.
 */
using System;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class IncrementoTipoBD : BaseBD
    {
        /// <summary>
        /// Each command's parameters are declared once in the constructor with CrearParam, and
        /// later calls only set values with Motor.ValorParam, so the names passed to ValorParam
        /// must match the names declared here.
        /// </summary>
        IDbCommand dcInsertar;
        IDbCommand dcActualizar;
        IDbCommand dcEliminar;
        IDbCommand dcSeleccionar;
        IDbCommand dcFiltrar;
        /// <summary>
        /// The commands all share this connection, including the short-lived command made in
        /// ObtenerValorTipoIncremento.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// This holds a copy of the unfiltered filter query. Filtrar restores dcFiltrar.CommandText
        /// from it on each call so that conditions from an earlier call don't pile up.
        /// </summary>
        string sqlFiltrarBase;

        public IncrementoTipoBD(Motor MotorBD)
            : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            dcInsertar = MotorBD.CrearCommand(cnBD);
            dcActualizar = MotorBD.CrearCommand(cnBD);
            dcEliminar = MotorBD.CrearCommand(cnBD);
            dcSeleccionar = MotorBD.CrearCommand(cnBD);
            dcFiltrar = MotorBD.CrearCommand(cnBD);

            // CrearParam registers the parameter on the command and returns the text that is
            // spliced into the SQL at this spot.
            dcInsertar.CommandText = @"INSERT INTO INCREMENTOTIPO_TCL (CODINCREMENTOTIPO, INCREMENTOTIPO, DESCRIPCION, VALORTIPO) VALUES (
                                        " + Motor.CrearParam(dcInsertar, "CODINCREMENTOTIPO") + @",
                                        " + Motor.CrearParam(dcInsertar, "INCREMENTOTIPO") + @",
                                        " + Motor.CrearParam(dcInsertar, "DESCRIPCION") + @",
                                        " + Motor.CrearParam(dcInsertar, "VALORTIPO") + @"
                                        )";

            dcActualizar.CommandText = @"UPDATE INCREMENTOTIPO_TCL
                                         SET INCREMENTOTIPO = " + Motor.CrearParam(dcActualizar, "INCREMENTOTIPO") + @",
                                             DESCRIPCION = " + Motor.CrearParam(dcActualizar, "DESCRIPCION") + @",
                                             VALORTIPO = " + Motor.CrearParam(dcActualizar, "VALORTIPO") + @"
                                         WHERE CODINCREMENTOTIPO = " + Motor.CrearParam(dcActualizar, "CODINCREMENTOTIPO"); ;

            dcEliminar.CommandText = "DELETE INCREMENTOTIPO_TCL WHERE CODINCREMENTOTIPO = " + Motor.CrearParam(dcEliminar, "CODINCREMENTOTIPO");

            dcSeleccionar.CommandText = @"SELECT CODINCREMENTOTIPO, 
                                                 INCREMENTOTIPO, 
                                                 DESCRIPCION, 
                                                 VALORTIPO
                                          FROM INCREMENTOTIPO_TCL
                                          WHERE CODINCREMENTOTIPO = " + Motor.CrearParam(dcSeleccionar, "CODINCREMENTOTIPO");

              // The "WHERE 1 = 1" clause lets Filtrar add every optional condition with a leading
              // " AND ", without tracking which condition comes first.
              dcFiltrar.CommandText = @"SELECT CODINCREMENTOTIPO, 
                                             INCREMENTOTIPO, 
                                             DESCRIPCION, 
                                             VALORTIPO
                                      FROM INCREMENTOTIPO_TCL
                                      WHERE 1 = 1";
              sqlFiltrarBase = dcFiltrar.CommandText;
        }

        public IncrementoDs.INCREMENTOTIPO_TCLRow Insertar(IncrementoDs.INCREMENTOTIPO_TCLRow Modelo)
        {
            Motor.Seguridad.Permiso("INCREMENTOTIPO_TCL", "I");

            // The key comes from the table's sequence and replaces any CODINCREMENTOTIPO already
            // in Modelo. The same row object is returned, so the caller sees the new key.
            Modelo.CODINCREMENTOTIPO = (decimal)Motor.ValorSecuencia("INCREMENTOTIPO_TCL");

            Motor.ValorParam(dcInsertar, "CODINCREMENTOTIPO", Modelo.CODINCREMENTOTIPO);
            Motor.ValorParam(dcInsertar, "INCREMENTOTIPO", Modelo.INCREMENTOTIPO);
            // A null DESCRIPCION is sent as DBNull.Value. The cast to object gives both branches
            // of the conditional the same type.
            Motor.ValorParam(dcInsertar, "DESCRIPCION", !Modelo.IsDESCRIPCIONNull() ? Modelo.DESCRIPCION : (object)System.DBNull.Value);
            Motor.ValorParam(dcInsertar, "VALORTIPO", Modelo.VALORTIPO);
            Motor.EjecutarNoQuery(dcInsertar);

            // Modelo is serialized after the insert, so the audit text includes the generated key.
            string Datos = Motor.Auditoria.SerializarJson(Modelo);
            Motor.Auditoria.Pista("CL", "INCREMENTOTIPO_TCL", "I", Datos);
            return Modelo;
        }


        public IncrementoDs.INCREMENTOTIPO_TCLRow Actualizar(IncrementoDs.INCREMENTOTIPO_TCLRow Modelo)
        {
            Motor.Seguridad.Permiso("INCREMENTOTIPO_TCL", "U");

            Motor.ValorParam(dcActualizar, "INCREMENTOTIPO", Modelo.INCREMENTOTIPO);
            Motor.ValorParam(dcActualizar, "DESCRIPCION", !Modelo.IsDESCRIPCIONNull() ? Modelo.DESCRIPCION : (object)System.DBNull.Value);
            Motor.ValorParam(dcActualizar, "VALORTIPO", Modelo.VALORTIPO);
            Motor.ValorParam(dcActualizar, "CODINCREMENTOTIPO", Modelo.CODINCREMENTOTIPO);

            // The stored row is read before EjecutarNoQuery so that DatosOri holds the values from
            // before the update. This overload skips the permission check and the audit. On
            // OracleClient with an active transaction it returns null, because it runs no query.
            string DatosOri = Motor.Auditoria.SerializarJson(Seleccionar(Modelo, true));
            string Datos = Motor.Auditoria.SerializarJson(Modelo);

            Motor.EjecutarNoQuery(dcActualizar);

            Motor.Auditoria.Pista("CL", "INCREMENTOTIPO_TCL", "U", Datos, DatosOri);

            return Modelo;
        }



        public bool Eliminar(IncrementoDs.INCREMENTOTIPO_TCLRow Modelo)
        {
            Motor.Seguridad.Permiso("INCREMENTOTIPO_TCL", "D");

            Motor.ValorParam(dcEliminar, "CODINCREMENTOTIPO", Modelo.CODINCREMENTOTIPO);

            // The before-image is read before the delete, because the row is gone afterwards. The
            // method returns true whenever no exception occurs, whether or not a row matched.
            string DatosOri = Motor.Auditoria.SerializarJson(Seleccionar(Modelo, true));
            Motor.EjecutarNoQuery(dcEliminar);

            Motor.Auditoria.Pista("CL", "INCREMENTOTIPO_TCL", "D", DatosOri);

            return true;
        }



        /// <summary>
        /// This is the audited read: it checks the "S" permission, loads by key and audits Modelo,
        /// which is the search input rather than the loaded row. It returns the first loaded row,
        /// or null when no row matches.
        /// </summary>
        public IncrementoDs.INCREMENTOTIPO_TCLRow Seleccionar(IncrementoDs.INCREMENTOTIPO_TCLRow Modelo)
        {
            IncrementoDs.INCREMENTOTIPO_TCLDataTable dtIncrementoTipo = new IncrementoDs.INCREMENTOTIPO_TCLDataTable();
            Motor.Seguridad.Permiso("INCREMENTOTIPO_TCL", "S");

            Motor.ValorParam(dcSeleccionar, "CODINCREMENTOTIPO", Modelo.CODINCREMENTOTIPO);
            Motor.CargarDatos(dtIncrementoTipo, dcSeleccionar, true);

            string Datos = Motor.Auditoria.SerializarJson(Modelo);
            Motor.Auditoria.Pista("CL", "INCREMENTOTIPO_TCL", "S", Datos);

            return dtIncrementoTipo.FirstOrDefault();
        }

        /// <summary>
        /// This is an unaudited read used for before-images. It has no permission check and no
        /// audit trail.
        /// </summary>
        public IncrementoDs.INCREMENTOTIPO_TCLRow Seleccionar(IncrementoDs.INCREMENTOTIPO_TCLRow Modelo, bool auditoriaConsulta)
        {
            IncrementoDs.INCREMENTOTIPO_TCLDataTable dtIncrementoTipo = new IncrementoDs.INCREMENTOTIPO_TCLDataTable();

            // The condition comes down to "not (OracleClient and transaction active)". In that one
            // case the table stays empty and FirstOrDefault returns null.
            if ((Motor.Certificado.ProveedorBD != EnumProveedorBD.OracleClient) || ((Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient) && !Motor.TransaccionActiva))
            {
                Motor.ValorParam(dcSeleccionar, "CODINCREMENTOTIPO", Modelo.CODINCREMENTOTIPO);
                Motor.CargarDatos(dtIncrementoTipo, dcSeleccionar, true);
            }

            return dtIncrementoTipo.FirstOrDefault();
        }

        public IncrementoDs.INCREMENTOTIPO_TCLDataTable Filtrar(IncrementoDs.INCREMENTOTIPO_TCLRow Modelo)
        {
            IncrementoDs.INCREMENTOTIPO_TCLDataTable dtIncrementoTipo = new IncrementoDs.INCREMENTOTIPO_TCLDataTable();

            dcFiltrar.CommandText = sqlFiltrarBase;
            // CrearParam adds new parameters to dcFiltrar on every call, so the ones from the
            // previous call must be removed first.
            dcFiltrar.Parameters.Clear();

            // A key of 0 or less, or a blank or whitespace string, means "no condition". For
            // example, code 0 with INCREMENTOTIPO "A" and the other fields blank gives "...WHERE 1
            // = 1 AND INCREMENTOTIPO = <param>".
            if (Modelo.CODINCREMENTOTIPO > 0)
                dcFiltrar.CommandText += " AND CODINCREMENTOTIPO = " + Motor.CrearParam(dcFiltrar, "CODINCREMENTOTIPO", Modelo.CODINCREMENTOTIPO);

            if (!string.IsNullOrWhiteSpace(Modelo.INCREMENTOTIPO))
                dcFiltrar.CommandText += " AND INCREMENTOTIPO = " + Motor.CrearParam(dcFiltrar, "INCREMENTOTIPO", Modelo.INCREMENTOTIPO);

            // IsDESCRIPCIONNull is checked first because reading the DESCRIPCION property of a
            // typed row whose column is null throws.
            if ((!Modelo.IsDESCRIPCIONNull()) && (!string.IsNullOrWhiteSpace(Modelo.DESCRIPCION)))
                dcFiltrar.CommandText += " AND DESCRIPCION = " + Motor.CrearParam(dcFiltrar, "DESCRIPCION", Modelo.DESCRIPCION);

            if (!string.IsNullOrWhiteSpace(Modelo.VALORTIPO))
                dcFiltrar.CommandText += " AND VALORTIPO = " + Motor.CrearParam(dcFiltrar, "VALORTIPO", Modelo.VALORTIPO);

            // Filtrar does no permission check and writes no audit trail.
            Motor.CargarDatos(dtIncrementoTipo, dcFiltrar, true);
            return dtIncrementoTipo;
        }

        public string ObtenerValorTipoIncremento(decimal CodIncrementoTipo)
        {
            // A new command is built for each call and disposed afterwards, so the parameters of
            // the shared commands are left untouched. The scalar result comes back as text through
            // ToString.
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT VALORTIPO FROM INCREMENTOTIPO_TCL WHERE CODINCREMENTOTIPO=" + Motor.CrearParam(dcSel, "CodIncrementoTipo", CodIncrementoTipo);
                return Motor.LeerEscalar(dcSel, "").ToString();
            }
        }
    }
}
