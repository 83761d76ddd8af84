/*
 * Writes an applied-increment header row and its detail rows into two tables, using two INSERT
 * commands that the constructor prepares once on a connection obtained from the engine. Insertar
 * draws a new key from a sequence, stores it on the header row and inserts that row. InsertarDet
 * inserts a detail row that must already carry that key, so the header goes in first. Each call
 * checks insert permission on its target table, refills the parameter values on its shared command
 * and runs it.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class IncrementoAplicadoBD : BaseBD
    {
        IDbCommand dcInsertar;
        IDbCommand dcInsertarDet;
        /// <summary>
        /// Both commands share this one connection, and no method in this class opens or closes it.
        /// </summary>
        IDbConnection cnBD;

        public IncrementoAplicadoBD(Motor MotorBD) : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            // Crear objetos de comando
            dcInsertar = MotorBD.CrearCommand(cnBD);
            // The names given to CrearParam in the two statements below are the same names that
            // ValorParam uses in Insertar and InsertarDet, so a name changed in one place must be
            // changed in the other.
            dcInsertarDet = MotorBD.CrearCommand(cnBD);

            // Insertar
            dcInsertar.CommandText = @"INSERT INTO INCREMENTOAPLICADO_TCL (CODINCREMENTOAPLICADO, CODINCREMENTO, CODINCREMENTOTIPO, INCREMENTO, VALOR, VALORBASE, FECHAINICIAL, FECHAFINAL, ESTADO, TIPOVALOR, OBSERVACIONES, FECHACREACION, FECHAMODIFICACION) VALUES (
                                        " + Motor.CrearParam(dcInsertar, "CODINCREMENTOAPLICADO") + @",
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
                                        " + Motor.CrearParam(dcInsertar, "FECHAMODIFICACION") + @"
                                        )";
            // InsertarDet
            dcInsertarDet.CommandText = @"INSERT INTO INCREMENTOAPLICADODET_TCL (CODINCREMENTOAPLICADO, NUMVINCULACION, DETORIGEN, CODCONCEPTO, SECUENCIANOVPERIODICAANT, VALORANT, VALORTOTALANT, VALORACUMULADOANT, SECUENCIANOVPERIODICAACT, VALORACT,FECHAINIINCREMENTO,FECHAFININCREMENTO, FECHACREACION) VALUES (
                                        " + Motor.CrearParam(dcInsertarDet, "CODINCREMENTOAPLICADO") + @",
                                        " + Motor.CrearParam(dcInsertarDet, "NUMVINCULACION") + @",
                                        " + Motor.CrearParam(dcInsertarDet, "DETORIGEN") + @",
                                        " + Motor.CrearParam(dcInsertarDet, "CODCONCEPTO") + @",
                                        " + Motor.CrearParam(dcInsertarDet, "SECUENCIANOVPERIODICAANT") + @",
                                        " + Motor.CrearParam(dcInsertarDet, "VALORANT") + @",
                                        " + Motor.CrearParam(dcInsertarDet, "VALORTOTALANT") + @",
                                        " + Motor.CrearParam(dcInsertarDet, "VALORACUMULADOANT") + @",
                                        " + Motor.CrearParam(dcInsertarDet, "SECUENCIANOVPERIODICAACT") + @",
                                        " + Motor.CrearParam(dcInsertarDet, "VALORACT") + @",
                                        " + Motor.CrearParam(dcInsertarDet, "FECHAINIINCREMENTO") + @",
                                        " + Motor.CrearParam(dcInsertarDet, "FECHAFININCREMENTO") + @",
                                        " + Motor.CrearParam(dcInsertarDet, "FECHACREACION") + @"
                                        )";
        }

        #region Operaciones

        /// <summary>
        /// Insertar un registro dentro de la base de datos
        /// </summary>
        /// <param name="Modelo">Clase Modelo INCREMENTOAPLICADO_TCL</param>
        public IncrementoDs.INCREMENTOAPLICADO_TCLRow Insertar(IncrementoDs.INCREMENTOAPLICADO_TCLRow Modelo)
        {
            // Insert permission ('I') on the header table is checked before the sequence is read
            // or any parameter is set.
            Motor.Seguridad.Permiso("INCREMENTOAPLICADO_TCL", "I");

            // Obtener secuencia
            Modelo.CODINCREMENTOAPLICADO = (decimal)Motor.ValorSecuencia("INCREMENTOAPLICADO_TCL");

            // The key just drawn from the sequence has been written back onto the caller's row, so
            // the returned row carries it and can supply CODINCREMENTOAPLICADO to InsertarDet.
            Motor.ValorParam(dcInsertar, "CODINCREMENTOAPLICADO", Modelo.CODINCREMENTOAPLICADO);
            Motor.ValorParam(dcInsertar, "CODINCREMENTO", Modelo.CODINCREMENTO);
            Motor.ValorParam(dcInsertar, "CODINCREMENTOTIPO", Modelo.CODINCREMENTOTIPO);
            Motor.ValorParam(dcInsertar, "INCREMENTO", Modelo.INCREMENTO);
            Motor.ValorParam(dcInsertar, "VALOR", Modelo.VALOR);
            // A null or negative VALORBASE is stored as database NULL; for example -1 becomes NULL
            // while 0 is kept.
            Motor.ValorParam(dcInsertar, "VALORBASE", ((Modelo.IsVALORBASENull() || Modelo.VALORBASE < 0) ? (object)DBNull.Value : Modelo.VALORBASE));
            Motor.ValorParam(dcInsertar, "FECHAINICIAL", Modelo.FECHAINICIAL);
            Motor.ValorParam(dcInsertar, "FECHAFINAL", Modelo.FECHAFINAL);
            Motor.ValorParam(dcInsertar, "ESTADO", Modelo.ESTADO);
            Motor.ValorParam(dcInsertar, "TIPOVALOR", Modelo.TIPOVALOR);
            // OBSERVACIONES becomes NULL only when the row column is null; an empty string is
            // passed as is.
            Motor.ValorParam(dcInsertar, "OBSERVACIONES", (Modelo.IsOBSERVACIONESNull() ? (object)DBNull.Value : Modelo.OBSERVACIONES));
            // The assignment stamps the row with the current local time and passes that same
            // value, so the row and the inserted record hold the same creation date.
            Motor.ValorParam(dcInsertar, "FECHACREACION", Modelo.FECHACREACION = DateTime.Now);
            // A new header is always written with a NULL modification date, whatever the row
            // holds.
            Motor.ValorParam(dcInsertar, "FECHAMODIFICACION", DBNull.Value);
            Motor.EjecutarNoQuery(dcInsertar);

            // The same row instance comes back, now with its key and creation date set.
            return Modelo;
        }

        /// <summary>
        /// Insertar un registro dentro de la base de datos
        /// </summary>
        /// <param name="Modelo">Clase Modelo INCREMENTOAPLICADODET_TCL</param>
        public IncrementoDs.INCREMENTOAPLICADODET_TCLRow InsertarDet(IncrementoDs.INCREMENTOAPLICADODET_TCLRow Modelo)
        {
            // Only the detail table's insert permission is checked; the header that
            // CODINCREMENTOAPLICADO refers to is neither read nor verified here.
            Motor.Seguridad.Permiso("INCREMENTOAPLICADODET_TCL", "I");

            // No sequence is drawn for a detail row: its key comes from the caller's row, and
            // Insertar is the method in this class that produces such a key on the header row.
            Motor.ValorParam(dcInsertarDet, "CODINCREMENTOAPLICADO", Modelo.CODINCREMENTOAPLICADO);
            Motor.ValorParam(dcInsertarDet, "NUMVINCULACION", Modelo.NUMVINCULACION);
            Motor.ValorParam(dcInsertarDet, "DETORIGEN", Modelo.DETORIGEN);
            Motor.ValorParam(dcInsertarDet, "CODCONCEPTO", Modelo.CODCONCEPTO);
            Motor.ValorParam(dcInsertarDet, "SECUENCIANOVPERIODICAANT", Modelo.SECUENCIANOVPERIODICAANT);
            Motor.ValorParam(dcInsertarDet, "VALORANT", Modelo.VALORANT);
            // The previous-total and previous-accumulated values follow the same rule as VALORBASE
            // in Insertar: null or below zero goes in as NULL, while zero and positive values are
            // kept.
            Motor.ValorParam(dcInsertarDet, "VALORTOTALANT", ((Modelo.IsVALORTOTALANTNull() || Modelo.VALORTOTALANT < 0) ? (object)DBNull.Value : Modelo.VALORTOTALANT));
            Motor.ValorParam(dcInsertarDet, "VALORACUMULADOANT", ((Modelo.IsVALORACUMULADOANTNull() || Modelo.VALORACUMULADOANT < 0) ? (object)DBNull.Value : Modelo.VALORACUMULADOANT));
            Motor.ValorParam(dcInsertarDet, "SECUENCIANOVPERIODICAACT", Modelo.SECUENCIANOVPERIODICAACT);
            Motor.ValorParam(dcInsertarDet, "VALORACT", Modelo.VALORACT);
            Motor.ValorParam(dcInsertarDet, "FECHAINIINCREMENTO", Modelo.FECHAINIINCREMENTO);
            Motor.ValorParam(dcInsertarDet, "FECHAFININCREMENTO", Modelo.FECHAFININCREMENTO);
            // This statement has no modification-date column, so only the creation time is
            // stamped, both onto the row and into the insert.
            Motor.ValorParam(dcInsertarDet, "FECHACREACION", Modelo.FECHACREACION = DateTime.Now);
            Motor.EjecutarNoQuery(dcInsertarDet);
            return Modelo;
        }

        #endregion
    }
}
