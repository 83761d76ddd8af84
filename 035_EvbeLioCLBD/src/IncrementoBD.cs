/*
 * Maintains increment rows in INCREMENTO_TCL. The constructor prepares insert, update, delete and
 * single-row select statements once on one engine connection, and the operation methods refill
 * their parameters, check the table permission for the operation and run them. Insertar,
 * Actualizar, Eliminar and the one-argument Seleccionar each send a JSON image of a row to the
 * audit trail; SerializarJson builds that image by filling null columns for a moment and then
 * restoring them. Actualizar reads the stored row through the unaudited two-argument Seleccionar
 * before updating, so its audit entry holds both a before and an after image. The remaining
 * methods build their own commands for filtering, scheme lookups and a joined load by increment
 * code.
 */
using System;
using System.Linq;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class IncrementoBD : BaseBD
    {
        IDbCommand dcInsertar;
        IDbCommand dcActualizar;
        IDbCommand dcEliminar;
        IDbCommand dcSeleccionar;
        IDbCommand dcFiltrar;
        IDbConnection cnBD;

        public IncrementoBD(Motor MotorBD): base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            // Crear objetos de comando
            dcInsertar = MotorBD.CrearCommand(cnBD);
            // All of these statements share cnBD, and the parameter names passed to CrearParam
            // below must match the names the operation methods pass to ValorParam.
            dcActualizar = MotorBD.CrearCommand(cnBD);
            dcEliminar = MotorBD.CrearCommand(cnBD);
            dcSeleccionar = MotorBD.CrearCommand(cnBD);
            // The UPDATE sets every column except FECHACREACION, so the creation date written by
            // Insertar is kept; it matches rows on CODINCREMENTO alone, and DELETE and SELECT use
            // the same key.
            dcFiltrar = MotorBD.CrearCommand(cnBD);

            // Insertar
            dcInsertar.CommandText = @"INSERT INTO INCREMENTO_TCL (CODINCREMENTO, CODINCREMENTOTIPO, INCREMENTO, VALOR, VALORBASE, FECHAINICIAL, FECHAFINAL, ESTADO, TIPOVALOR, OBSERVACIONES, FECHACREACION, FECHAMODIFICACION, CODESQUEMA) VALUES (
                                        " + Motor.CrearParam(dcInsertar, "CODINCREMENTO") + @",
                                        " + Motor.CrearParam(dcInsertar, "CODINCREMENTOTIPO") + @",
                                        " + Motor.CrearParam(dcInsertar, "INCREMENTO") + @",
                                        " + Motor.CrearParam(dcInsertar, "VALOR") + @",
                                        " + Motor.CrearParam(dcInsertar, "VALORBASE") + @",
                                        " + Motor.CrearParam(dcInsertar, "FECHAINICIAL") + @",
                                        " + Motor.CrearParam(dcInsertar, "FECHAFINAL") + @",
                                        " + Motor.CrearParam(dcInsertar, "ESTADO") + @",
                                        " + Motor.CrearParam(dcInsertar, "TIPOVALOR") + @",
                                        " + Motor.CrearParam(dcInsertar, "OBSERVACIONES") + @",
                                        " + Motor.CrearParam(dcInsertar, "FECHACREACION") + @",
                                        " + Motor.CrearParam(dcInsertar, "FECHAMODIFICACION") + @",
                                        " + Motor.CrearParam(dcInsertar, "CODESQUEMA") + @"
                                        )";
            // Actualizar
            dcActualizar.CommandText = @"UPDATE INCREMENTO_TCL
                                         SET CODINCREMENTOTIPO = " + Motor.CrearParam(dcActualizar, "CODINCREMENTOTIPO") + @",
                                             INCREMENTO = " + Motor.CrearParam(dcActualizar, "INCREMENTO") + @",
                                             VALOR = " + Motor.CrearParam(dcActualizar, "VALOR") + @",
                                             VALORBASE = " + Motor.CrearParam(dcActualizar, "VALORBASE") + @",
                                             FECHAINICIAL = " + Motor.CrearParam(dcActualizar, "FECHAINICIAL") + @",
                                             FECHAFINAL = " + Motor.CrearParam(dcActualizar, "FECHAFINAL") + @",
                                             ESTADO = " + Motor.CrearParam(dcActualizar, "ESTADO") + @",
                                             TIPOVALOR = " + Motor.CrearParam(dcActualizar, "TIPOVALOR") + @",
                                             OBSERVACIONES = " + Motor.CrearParam(dcActualizar, "OBSERVACIONES") + @",
                                             FECHAMODIFICACION = " + Motor.CrearParam(dcActualizar, "FECHAMODIFICACION") + @",
                                             CODESQUEMA = " + Motor.CrearParam(dcActualizar, "CODESQUEMA") + @"
                                         WHERE CODINCREMENTO = " + Motor.CrearParam(dcActualizar, "CODINCREMENTO") + "";
            // Eliminar
            dcEliminar.CommandText = @"DELETE INCREMENTO_TCL WHERE CODINCREMENTO = " + Motor.CrearParam(dcEliminar, "CODINCREMENTO") + "";
            // Seleccionar
            dcSeleccionar.CommandText = @"SELECT CODINCREMENTO, 
                                                 CODINCREMENTOTIPO, 
                                                 INCREMENTO, 
                                                 VALOR, 
                                                 VALORBASE, 
                                                 FECHAINICIAL, 
                                                 FECHAFINAL, 
                                                 ESTADO, 
                                                 TIPOVALOR,
                                                 OBSERVACIONES,
                                                 FECHACREACION, 
                                                 FECHAMODIFICACION,
                                                 CODESQUEMA
                                          FROM INCREMENTO_TCL
                                          WHERE CODINCREMENTO = " + Motor.CrearParam(dcSeleccionar, "CODINCREMENTO") + "";

        }

        #region Operaciones

        /// <summary>
        /// Insertar un registro dentro de la base de datos
        /// </summary>
        /// <param name="Modelo">Clase Modelo INCREMENTO_TCL</param>
        public IncrementoDs.INCREMENTO_TCLRow Insertar(IncrementoDs.INCREMENTO_TCLRow Modelo)
        {
            // Insert permission ('I') is checked before the sequence value is taken.
            Motor.Seguridad.Permiso("INCREMENTO_TCL", "I");

            // Obtener secuencia
            Modelo.CODINCREMENTO = (decimal)Motor.ValorSecuencia("INCREMENTO_TCL");

            // The new key from the sequence is already on the row, so it is both what goes into
            // CODINCREMENTO and what the caller gets back.
            Motor.ValorParam(dcInsertar, "CODINCREMENTO", (object)Modelo.CODINCREMENTO);
            Motor.ValorParam(dcInsertar, "CODINCREMENTOTIPO", (object)Modelo.CODINCREMENTOTIPO);
            Motor.ValorParam(dcInsertar, "INCREMENTO", (object)Modelo.INCREMENTO);
            // VALOR is sent as NULL when the column is null or exactly -1; other negative values
            // such as -2 are stored as given.
            Motor.ValorParam(dcInsertar, "VALOR", ((Modelo.IsVALORNull() || Modelo.VALOR == -1) ? (object)DBNull.Value : Modelo.VALOR));
            // Unlike IncrementoAplicadoBD, VALORBASE here becomes NULL only when the column is
            // null; a negative value is stored.
            Motor.ValorParam(dcInsertar, "VALORBASE", ((Modelo.IsVALORBASENull()) ? (object)DBNull.Value : Modelo.VALORBASE));
            Motor.ValorParam(dcInsertar, "FECHAINICIAL", (object)Modelo.FECHAINICIAL);
            Motor.ValorParam(dcInsertar, "FECHAFINAL", (object)Modelo.FECHAFINAL);
            Motor.ValorParam(dcInsertar, "ESTADO", (object)Modelo.ESTADO);
            Motor.ValorParam(dcInsertar, "TIPOVALOR", (object)Modelo.TIPOVALOR);
            Motor.ValorParam(dcInsertar, "OBSERVACIONES", (object)Modelo.OBSERVACIONES);
            // The row is stamped with the current local time, and that same value is written.
            Motor.ValorParam(dcInsertar, "FECHACREACION", Modelo.FECHACREACION = DateTime.Now);
            // A new row always starts with a NULL modification date, whatever the row holds.
            Motor.ValorParam(dcInsertar, "FECHAMODIFICACION", (object)DBNull.Value);
            // CODESQUEMA follows the same rule as VALOR: null or -1 is written as NULL.
            Motor.ValorParam(dcInsertar, "CODESQUEMA", ((Modelo.IsCODESQUEMANull() || Modelo.CODESQUEMA == -1) ? (object)DBNull.Value : Modelo.CODESQUEMA));
            Motor.EjecutarNoQuery(dcInsertar);

            // Serialization comes after the insert. SerializarJson puts back the null columns
            // of this row, so the returned row keeps its nulls.
            string strJson = SerializarJson(Modelo);
            // The audit entry is tagged with module "CL", the table name and operation "I", and
            // its JSON includes the generated key and the creation time.
            Motor.Auditoria.Pista("CL", "INCREMENTO_TCL", "I", strJson);

            return Modelo;
        }

        /// <summary>
        /// Actualizar un registro dentro de la base de datos
        /// </summary>
        /// <param name="Modelo">Clase Modelo INCREMENTO_TCL</param>
        public IncrementoDs.INCREMENTO_TCLRow Actualizar(IncrementoDs.INCREMENTO_TCLRow Modelo)
        {
            // Update permission ('U') is checked before any parameter is set or the stored row is
            // read.
            Motor.Seguridad.Permiso("INCREMENTO_TCL", "U");

            // CODINCREMENTO only fills the WHERE clause, so this statement never changes the key
            // itself.
            Motor.ValorParam(dcActualizar, "CODINCREMENTO", (object)Modelo.CODINCREMENTO);
            Motor.ValorParam(dcActualizar, "CODINCREMENTOTIPO", (object)Modelo.CODINCREMENTOTIPO);
            Motor.ValorParam(dcActualizar, "INCREMENTO", (object)Modelo.INCREMENTO);
            Motor.ValorParam(dcActualizar, "VALOR", ((Modelo.IsVALORNull() || Modelo.VALOR == -1) ? (object)DBNull.Value : Modelo.VALOR));
            Motor.ValorParam(dcActualizar, "VALORBASE", ((Modelo.IsVALORBASENull()) ? (object)DBNull.Value : Modelo.VALORBASE));
            Motor.ValorParam(dcActualizar, "FECHAINICIAL", (object)Modelo.FECHAINICIAL);
            Motor.ValorParam(dcActualizar, "FECHAFINAL", (object)Modelo.FECHAFINAL);
            Motor.ValorParam(dcActualizar, "ESTADO", (object)Modelo.ESTADO);
            Motor.ValorParam(dcActualizar, "TIPOVALOR", (object)Modelo.TIPOVALOR);
            Motor.ValorParam(dcActualizar, "OBSERVACIONES", (object)Modelo.OBSERVACIONES);
            // The row's FECHAMODIFICACION is overwritten with the current time before
            // serialization, so the after-image in the audit shows the new date.
            Motor.ValorParam(dcActualizar, "FECHAMODIFICACION", Modelo.FECHAMODIFICACION = DateTime.Now);
            Motor.ValorParam(dcActualizar, "CODESQUEMA", ((Modelo.IsCODESQUEMANull() || Modelo.CODESQUEMA == -1) ? (object)DBNull.Value : Modelo.CODESQUEMA));

            // The stored row is read before the UPDATE runs, so it still holds the old values.
            // This overload does no permission check and writes no audit entry of its own, and it
            // returns null under SqlClient while a transaction is active.
            IncrementoDs.INCREMENTO_TCLRow filaAnterior = Seleccionar(Modelo, true);
            // When no previous row is available the before-image is an empty string, and the
            // update is still run and audited.
            string strJsonAnterior = (filaAnterior == null) ? string.Empty : SerializarJson(filaAnterior);
            string strJson = SerializarJson(Modelo);
            // Both images are built before the statement runs, and the update runs even when no
            // stored row matched the key.
            Motor.EjecutarNoQuery(dcActualizar);
            // The audit call receives the new image first and the previous image second.
            Motor.Auditoria.Pista("CL", "INCREMENTO_TCL", "U", strJson, strJsonAnterior);

            return Modelo;
        }

        /// <summary>
        /// Eliminar un registro dentro de la base de datos
        /// </summary>
        /// <param name="Modelo">Clase Modelo INCREMENTO_TCL</param>
        public bool Eliminar(IncrementoDs.INCREMENTO_TCLRow Modelo)
        {
            // Delete permission ('D') is checked before the key is bound.
            Motor.Seguridad.Permiso("INCREMENTO_TCL", "D");

            Motor.ValorParam(dcEliminar, "CODINCREMENTO", (object)Modelo.CODINCREMENTO);

            // The JSON is built from the row passed in, before deletion, so the audit records the
            // caller's values and does not read the stored row again.
            string strJson = SerializarJson(Modelo);
            Motor.EjecutarNoQuery(dcEliminar);
            Motor.Auditoria.Pista("CL", "INCREMENTO_TCL", "D", strJson);

            // The value of EjecutarNoQuery is not read; true is returned once the statement
            // completes.
            return true;
        }

        /// <summary>
        /// Seleccionar un registro dentro de la base de datos 
        /// </summary>
        /// <param name="Modelo">Clase Modelo INCREMENTO_TCL</param>
        public IncrementoDs.INCREMENTO_TCLRow Seleccionar(IncrementoDs.INCREMENTO_TCLRow Modelo)
        {
            IncrementoDs.INCREMENTO_TCLDataTable dtINCREMENTO_TCL = new IncrementoDs.INCREMENTO_TCLDataTable();
            // The select permission check comes right after an empty table is created; nothing has
            // been queried before it.
            Motor.Seguridad.Permiso("INCREMENTO_TCL", "S");

            Motor.ValorParam(dcSeleccionar, "CODINCREMENTO", (object)Modelo.CODINCREMENTO);

            Motor.CargarDatos(dtINCREMENTO_TCL, dcSeleccionar, true);

            // The audit records the row passed in, not the row read.
            string strJson = SerializarJson(Modelo);
            Motor.Auditoria.Pista("CL", "INCREMENTO_TCL", "S", strJson);

            // FirstOrDefault gives the first loaded row, or null when no row has that key.
            return dtINCREMENTO_TCL.FirstOrDefault();
        }

        public IncrementoDs.INCREMENTO_TCLRow Seleccionar(IncrementoDs.INCREMENTO_TCLRow Modelo, bool auditoriaConsulta)
        {
            IncrementoDs.INCREMENTO_TCLDataTable dtINCREMENTO_TCL = new IncrementoDs.INCREMENTO_TCLDataTable();
            // The query is skipped only when the provider is SqlClient and the engine has an
            // active transaction, and the empty table then yields null. For example, SqlClient
            // with TransaccionActiva true returns null, while OracleClient with a transaction
            // still reads the row. There is no permission check or audit on either path.
            if ((Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient) || (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !Motor.TransaccionActiva))
            {
                Motor.ValorParam(dcSeleccionar, "CODINCREMENTO", (object)Modelo.CODINCREMENTO);
                Motor.CargarDatos(dtINCREMENTO_TCL, dcSeleccionar, true);
            }
            return dtINCREMENTO_TCL.FirstOrDefault();
        }


        /// <summary>
        /// Filtrar un registros dentro de la base de datos
        /// </summary>
        /// <param name="Modelo">Clase Modelo INCREMENTO_TCL</param>
        public IDbCommand Filtrar(IncrementoDs.INCREMENTO_TCLRow Modelo)
        {
            // A new command is created on every call and hides the field of the same name; it is
            // not disposed here but handed back to the caller.
            IDbCommand dcFiltrar = Motor.CrearCommand(cnBD);
            {
                // Filtrar
                if (Modelo.CODINCREMENTO > 0)
                    dcFiltrar.CommandText += " AND CODINCREMENTO = " + Motor.CrearParam(dcFiltrar, "CODINCREMENTO", Modelo.CODINCREMENTO);
                // Each field that is set appends " AND column = placeholder", with the value bound
                // when the parameter is created. The text is therefore only a run of conditions
                // meant to follow an existing WHERE clause, and nothing is appended when no field
                // is set. The key and type filters apply only when they are above zero.
                if (Modelo.CODINCREMENTOTIPO > 0)
                    dcFiltrar.CommandText += " AND CODINCREMENTOTIPO = " + Motor.CrearParam(dcFiltrar, "CODINCREMENTOTIPO", Modelo.CODINCREMENTOTIPO);
                // A blank or whitespace-only INCREMENTO, ESTADO or TIPOVALOR adds no condition.
                if (!string.IsNullOrWhiteSpace(Modelo.INCREMENTO))
                    dcFiltrar.CommandText += " AND INCREMENTO = " + Motor.CrearParam(dcFiltrar, "INCREMENTO", Modelo.INCREMENTO);
                // VALOR filters at zero and above, so 0 is a real filter value, while -1, the
                // value Insertar stores as NULL, turns the filter off.
                if (Modelo.VALOR >= 0)
                    dcFiltrar.CommandText += " AND VALOR = " + Motor.CrearParam(dcFiltrar, "VALOR", Modelo.VALOR);
                // VALORBASE adds a condition only when it is neither null nor negative.
                if (!(Modelo.IsVALORBASENull() || Modelo.VALORBASE < 0))
                    dcFiltrar.CommandText += " AND VALORBASE = " + Motor.CrearParam(dcFiltrar, "VALORBASE", Modelo.VALORBASE);
                // Dates are inlined as literals produced by Motor.Sql.Fecha rather than bound as
                // parameters, and DateTime.MinValue means no filter.
                if (Modelo.FECHAINICIAL > DateTime.MinValue)
                    dcFiltrar.CommandText += " AND FECHAINICIAL = " + (Motor.Sql.Fecha(Modelo.FECHAINICIAL));
                if (Modelo.FECHAFINAL > DateTime.MinValue)
                    dcFiltrar.CommandText += " AND FECHAFINAL = " + (Motor.Sql.Fecha(Modelo.FECHAFINAL));
                if (!string.IsNullOrWhiteSpace(Modelo.ESTADO))
                    dcFiltrar.CommandText += " AND ESTADO = " + Motor.CrearParam(dcFiltrar, "ESTADO", Modelo.ESTADO);
                if (!string.IsNullOrWhiteSpace(Modelo.TIPOVALOR))
                    dcFiltrar.CommandText += " AND TIPOVALOR = " + Motor.CrearParam(dcFiltrar, "TIPOVALOR", Modelo.TIPOVALOR);

                // Worked example: CODINCREMENTO 0, CODINCREMENTOTIPO 3, VALOR -1, VALORBASE null,
                // both dates at MinValue, ESTADO "A" and blank INCREMENTO and TIPOVALOR give " AND
                // CODINCREMENTOTIPO = <param> AND ESTADO = <param>". OBSERVACIONES and CODESQUEMA
                // are never filtered.
                return dcFiltrar;
            }
        }

        #endregion

        #region Apoyo

        /// <summary>
        /// Replaces nulls on the row itself. VALORBASE, CODESQUEMA and VALOR become
        /// decimal.MinValue, FECHAMODIFICACION becomes DateTime.MinValue and OBSERVACIONES becomes
        /// empty for serialization. The original values are put back afterwards, so the caller's
        /// row keeps its nulls.
        /// </summary>
        private string SerializarJson(IncrementoDs.INCREMENTO_TCLRow Modelo)
        {
            // Generar la cadena en Json
            object[] valoresOriginales = Modelo.ItemArray;
            // valoresOriginales was taken from ItemArray, a new array, before any column changed,
            // so it still holds the nulls that the last assignment writes back.
            if (Modelo.IsVALORBASENull()) Modelo.VALORBASE = decimal.MinValue;
            if (Modelo.IsFECHAMODIFICACIONNull()) Modelo.FECHAMODIFICACION = DateTime.MinValue;
            if (Modelo.IsCODESQUEMANull()) Modelo.CODESQUEMA = decimal.MinValue;
            if (Modelo.IsVALORNull()) Modelo.VALOR = decimal.MinValue;
            if (Modelo.IsOBSERVACIONESNull()) Modelo.OBSERVACIONES = "";
            string strJson = Motor.Auditoria.SerializarJson(Modelo);
            // If the audit serializer throws, this restoring line is not reached and the row keeps
            // the filled-in values.
            Modelo.ItemArray = valoresOriginales;
            return strJson;
        }

        #endregion

        //CODESQUEMA
        public string ObtenerEsquemaVinculacion(decimal NumVinculacion)
        {
            // Each lookup below builds its own command on the shared connection and disposes it at
            // the end of its using block.
            using (IDbCommand dcFiltrar = Motor.CrearCommand(cnBD))
            {
                // Oracle joins the group codes with xmlagg and trims the final comma. Any other
                // provider gets STUFF with FOR XML PATH, which is SQL Server syntax. For groups 4
                // and 7 the result is "4,7" under Oracle and "4, 7" otherwise, and with no ORDER
                // BY the order of the codes is not fixed.
                if (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient))
                {
                    dcFiltrar.CommandText = @"SELECT rtrim (xmlagg (xmlelement (e,EG.CODESQUEMAGRUPO || ',')).extract ('//text()'), ',') CODESQUEMAGRUPO
                                    FROM ESQUEMAGRUPO_TCL EG
                                    INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMAGRUPO=EG.CODESQUEMAGRUPO
                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.CODESQUEMA=EGD.CODESQUEMA
                                    WHERE 1=1
                                    AND VD.NUMVINCULACION=" + Motor.CrearParam(dcFiltrar, "NumVinculacion") + @"
                                    AND VD.TIPOREG=2";
                }
                else
                {
                    // STUFF starting at position 1 with length 2 removes the leading ", " that
                    // comes before the first code.
                    dcFiltrar.CommandText = @"SELECT
                                        (STUFF((SELECT CAST(', ' + CONVERT(VARCHAR,EG.CODESQUEMAGRUPO) AS VARCHAR(MAX)) 
                                                 FROM ESQUEMAGRUPO_TCL EG
                                        INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMAGRUPO=EG.CODESQUEMAGRUPO
                                        INNER JOIN VINCULACIONDET_TPP VD ON VD.CODESQUEMA=EGD.CODESQUEMA
                                        WHERE 1=1
                                        AND VD.NUMVINCULACION=" + Motor.CrearParam(dcFiltrar, "NumVinculacion") + @"
                                        AND VD.TIPOREG=2
                                                 FOR XML PATH ('')), 1, 2, '')) ";
                }
                Motor.ValorParam(dcFiltrar, "NumVinculacion", NumVinculacion);
                return Motor.LeerEscalar(dcFiltrar,"").ToString();
            }
        }

        public decimal ObtenerEsquemaIncremento(decimal CodIncrementoTipo)
        {
            using (IDbCommand dcFiltrar = Motor.CrearCommand(cnBD))
            {
                // The query has no ORDER BY, so when several increments share the type, the SQL
                // does not fix which CODESQUEMA comes back.
                dcFiltrar.CommandText = @"SELECT I.CODESQUEMA FROM INCREMENTO_TCL I
                                    WHERE
                                    I.CODINCREMENTOTIPO=" + Motor.CrearParam(dcFiltrar, "CODINCREMENTOTIPO") + @" ";
                Motor.ValorParam(dcFiltrar, "CODINCREMENTOTIPO", CodIncrementoTipo);
                // The scalar is turned into a decimal by parsing its string form, so it must
                // format as a decimal number in the current culture.
                return decimal.Parse(Motor.LeerEscalar(dcFiltrar, 0).ToString());
            }
        }

        public decimal ExisteCodIncremento(decimal CodIncremento)
        {
            using (IDbCommand dcFiltrar = Motor.CrearCommand(cnBD))
            {
                dcFiltrar.CommandText = @"SELECT I.CODINCREMENTO FROM INCREMENTO_TCL I
                                    WHERE
                                    I.CODINCREMENTO=" + Motor.CrearParam(dcFiltrar, "CODINCREMENTO") + @" ";
                Motor.ValorParam(dcFiltrar, "CODINCREMENTO", CodIncremento);
                // The result is the CODINCREMENTO read back and parsed the same way as in
                // ObtenerEsquemaIncremento, not a boolean flag.
                return decimal.Parse(Motor.LeerEscalar(dcFiltrar, 0).ToString());
            }
        }

        public IncrementoDs.IncrementoXTipoDataTable CargarIncremento(decimal CodIncremento)
        {
            // Select permission on INCREMENTO_TCL is checked before the table or the command is
            // created.
            Motor.Seguridad.Permiso("INCREMENTO_TCL", "S");
            IncrementoDs.IncrementoXTipoDataTable dtIncremento = new IncrementoDs.IncrementoXTipoDataTable();
            using (IDbCommand dcSeleccionar = Motor.CrearCommand(cnBD))
            {
                // The INNER JOIN drops an increment whose CODINCREMENTOTIPO has no row in
                // INCREMENTOTIPO_TCL, and the table then comes back empty. The parameter gets its
                // value when it is created, not through ValorParam.
                dcSeleccionar.CommandText = @"
                SELECT 
                    I.CODINCREMENTO,
                    IT.VALORTIPO,
                    I.ESTADO,
                    I.VALOR,
                    I.VALORBASE,
                    I.TIPOVALOR
                    FROM INCREMENTO_TCL I
                    INNER JOIN INCREMENTOTIPO_TCL IT ON IT.CODINCREMENTOTIPO=I.CODINCREMENTOTIPO
                    WHERE I.CODINCREMENTO=" + Motor.CrearParam(dcSeleccionar, "CodIncremento", CodIncremento);

                Motor.CargarDatos(dtIncremento, dcSeleccionar, true);
                // The table is already filled when the command is disposed at the end of the using
                // block, so returning it afterwards is unaffected.
                return dtIncremento;
            }
        }
    }
}
