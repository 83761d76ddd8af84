/*
 * Reads and writes ProgHorasAceptadas_MPP rows through a BDContextoProgramacionHoras context built
 * from the Motor given to the constructor. Filtro queries through one context that is created
 * lazily and kept for the life of the instance. Seleccionar, Insertar, Actualizar and Eliminar
 * each open their own context in a using block and dispose it before returning. Seleccionar and
 * Actualizar record an audit entry through Motor.Auditoria.Pista. Insertar and Eliminar save
 * inside an explicit transaction that is committed only after SaveChanges returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OracleClient;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    public class ProgHorasAceptadasBD : BaseBD
    {
        IDbConnection cnBD;
        IDbCommand dcSel;

        private const string sAplicacion = "HumanoEL";
        private const string sModulo = "Programacion de Horas";
        DataTable dtDatos = null;

        public ProgHorasAceptadasBD(Motor MotorBD) : base(MotorBD)
        {
            this.cnBD = MotorBD.CrearConnection();
        }

        private BDContextoProgramacionHoras _BDContexto { get; set; }
        /// <summary>
        /// Creates the context on first access and then returns that same instance, so every Filtro
        /// call on this object shares one context.
        /// </summary>
        private BDContextoProgramacionHoras BDContexto
        {
            get
            {
                if (_BDContexto == null) _BDContexto = new BDContextoProgramacionHoras(Motor);
                return _BDContexto;
            }
        }

        /// <summary>
        /// Builds the query step by step; each added Where narrows the result further, and nothing
        /// is read from the database until ToList.
        /// </summary>
        public List<ProgHorasAceptadas_MPP> Filtro(ProgHorasAceptadasFiltro Modelo)
        {
            var q = ((from PH in BDContexto.ProgHorasAceptadas_MPP
                      select new
                      {
                          PH.CODPROGHORAACEPTADA,
                          PH.CODPROGRAMACION,
                          PH.CODPROGRAMACIONDET,
                          PH.HORASACEPTADAS,
                          PH.FECHAHORAINI,
                          PH.FECHAHORAFIN,
                          PH.FECHAREGISTRO,
                          PH.OBSERVACIONES
                      }));

            // A key of zero or less means "no filter on this column". For example, CODPROGRAMACION
            // = 5 with the other keys at 0 and both dates null returns every row of programming 5.
            if (Modelo.CODPROGHORAACEPTADA > 0) q = q.Where(m => m.CODPROGHORAACEPTADA == Modelo.CODPROGHORAACEPTADA);
            if (Modelo.CODPROGRAMACION > 0) q = q.Where(m => m.CODPROGRAMACION == Modelo.CODPROGRAMACION);
            if (Modelo.CODPROGRAMACIONDET > 0) q = q.Where(m => m.CODPROGRAMACIONDET == Modelo.CODPROGRAMACIONDET);
            if (Modelo.FECHAHORAINI != null)
            {
                // The date bounds arrive as strings; a string DateTime.Parse cannot read throws
                // FormatException here, before any query runs.
                DateTime fechaIni = DateTime.Parse(Modelo.FECHAHORAINI);
                q = q.Where(m => m.FECHAHORAINI >= fechaIni);
            }
            if (Modelo.FECHAHORAFIN != null)
            {
                DateTime fechaFin = DateTime.Parse(Modelo.FECHAHORAFIN);
                q = q.Where(m => m.FECHAHORAFIN <= fechaFin);
            }

            // The first ToList runs the projected query; the rows are then copied into new
            // ProgHorasAceptadas_MPP instances in memory, not inside the query.
            return q.ToList().Select(x => new ProgHorasAceptadas_MPP
            {
                CODPROGHORAACEPTADA = x.CODPROGHORAACEPTADA,
                CODPROGRAMACION = x.CODPROGRAMACION,
                CODPROGRAMACIONDET = x.CODPROGRAMACIONDET,
                HORASACEPTADAS = x.HORASACEPTADAS,
                FECHAHORAINI = x.FECHAHORAINI,
                FECHAHORAFIN = x.FECHAHORAFIN,
                FECHAREGISTRO = x.FECHAREGISTRO,
                OBSERVACIONES = x.OBSERVACIONES
            }).ToList();
        }

        /// <summary>
        /// Looks up by CODPROGRAMACION alone, ignoring the other filter fields, and takes the first
        /// matching row. If no row matches, q is null and the audit line below throws.
        /// </summary>
        public ProgHorasAceptadasFiltro Seleccionar(ProgHorasAceptadasFiltro Modelo)
        {
            using (BDContextoProgramacionHoras BDConexto = new BDContextoProgramacionHoras(Motor))
            {
                var q = (from phe in BDConexto.ProgHorasAceptadas_MPP
                         where phe.CODPROGRAMACION == Modelo.CODPROGRAMACION
                         select new
                         {
                             phe.CODPROGHORAACEPTADA,
                             phe.CODPROGRAMACION,
                             phe.CODPROGRAMACIONDET,
                             phe.HORASACEPTADAS,
                             phe.FECHAHORAINI,
                             phe.FECHAHORAFIN,
                             phe.FECHAREGISTRO,
                             phe.OBSERVACIONES
                         }).FirstOrDefault()
                         ;
                // Logs a read ("S") of ProgHorasAceptadas_TPP together with the JSON of the row
                // found, before the result is built.
                this.Motor.Auditoria.Pista("PP", "ProgHorasAceptadas_TPP", "S", this.Motor.Auditoria.SerializarObjetoJson(new { q.CODPROGHORAACEPTADA, q.CODPROGRAMACION, q.CODPROGRAMACIONDET, q.FECHAHORAINI, q.FECHAHORAFIN, q.FECHAREGISTRO, q.HORASACEPTADAS, q.OBSERVACIONES }));
                return new ProgHorasAceptadasFiltro
                {
                    CODPROGHORAACEPTADA = q.CODPROGHORAACEPTADA,
                    CODPROGRAMACION = q.CODPROGRAMACION,
                    CODPROGRAMACIONDET = q.CODPROGRAMACIONDET,
                    FECHAHORAINI = q.FECHAHORAINI.ToString(),
                    FECHAHORAFIN = q.FECHAHORAFIN.ToString(),
                    FECHAREGISTRO = q.FECHAREGISTRO.ToString(),
                    HORASACEPTADAS = q.HORASACEPTADAS,
                    OBSERVACIONES = q.OBSERVACIONES
                };

            }
        }

        public void Insertar(ProgHorasAceptadas_MPP modelo)
        {
            using (BDContextoProgramacionHoras DBContexto = new BDContextoProgramacionHoras(Motor))
            {
                // The key comes from the ProgHorasAceptadas_TPP sequence and is written onto the
                // caller's object before saving, so the caller sees the new key afterwards.
                modelo.CODPROGHORAACEPTADA = Convert.ToDecimal(Motor.ValorSecuencia("ProgHorasAceptadas_TPP"));

                // If Add or SaveChanges throws, the transaction is disposed without Commit and
                // nothing is kept.
                using (var transaccion = DBContexto.Database.BeginTransaction())
                {
                    DBContexto.ProgHorasAceptadas_MPP.Add(modelo);

                    DBContexto.SaveChanges();

                    transaccion.Commit();
                }
            }
        }

        public ProgHorasAceptadas_MPP Actualizar(ProgHorasAceptadas_MPP Modelo)
        {
            ProgHorasAceptadas_MPP Resultado = null;
            using (BDContextoProgramacionHoras DBContexto = new BDContextoProgramacionHoras(Motor))
            {
                // If no stored row has this key, Resultado is null and building Actual below
                // throws.
                Resultado = DBContexto.ProgHorasAceptadas_MPP.Where(x => x.CODPROGHORAACEPTADA == Modelo.CODPROGHORAACEPTADA).FirstOrDefault();
                // The first JSON passed to Pista is built from the incoming model and the second
                // from the stored row, both taken before any field is changed.
                var Anterior = new { Modelo.CODPROGHORAACEPTADA, Modelo.CODPROGRAMACION, Modelo.HORASACEPTADAS, Modelo.FECHAHORAINI, Modelo.FECHAHORAFIN, Modelo.OBSERVACIONES };
                var Actual = new { Resultado.CODPROGHORAACEPTADA, Resultado.CODPROGRAMACION, Resultado.HORASACEPTADAS, Resultado.FECHAHORAINI, Resultado.FECHAHORAFIN, Resultado.OBSERVACIONES };
                this.Motor.Auditoria.Pista("PP", "ProgHorasAceptadas_TPP", "U", this.Motor.Auditoria.SerializarObjetoJson(Anterior), this.Motor.Auditoria.SerializarObjetoJson(Actual));
                // Only the two dates and OBSERVACIONES are copied; any other values the caller
                // changes, such as HORASACEPTADAS, are not saved.
                Resultado.FECHAHORAINI = Modelo.FECHAHORAINI;
                Resultado.FECHAHORAFIN = Modelo.FECHAHORAFIN;
                Resultado.OBSERVACIONES = Modelo.OBSERVACIONES;
                DBContexto.SaveChanges();
            }
            // Returns the caller's object, not the stored row that was updated.
            return Modelo;
        }

        public bool Eliminar(ProgHorasAceptadas_MPP Modelo)
        {
            bool Resultado = false;

            using (BDContextoProgramacionHoras DBContexto = new BDContextoProgramacionHoras(Motor))
            {
                using (var transaccion = DBContexto.Database.BeginTransaction())
                {
                    ProgHorasAceptadas_MPP Registro = DBContexto.ProgHorasAceptadas_MPP.Where(x => x.CODPROGHORAACEPTADA == Modelo.CODPROGHORAACEPTADA).FirstOrDefault();

                    DBContexto.ProgHorasAceptadas_MPP.Remove(Registro);
                    DBContexto.SaveChanges();
                    transaccion.Commit();

                    // True is reached only after the commit succeeds; any failure before it
                    // propagates as an exception, so the method never returns false.
                    Resultado = true;
                }
            }
            return Resultado;
        }
    }
}
