using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PP.BD.Contexto;
using System.Data;
using System;

namespace EvbeLio.PP.BD
{
    public class DistribucionAreaBD : BaseBD
    {
        public DistribucionAreaBD(Motor MotorBD) : base(MotorBD)
        { }

        private BDContextDistribucionArea _BDContexto { get; set; }
        /// <summary>
        /// Created on first access and then reused by every later Filtro call on this instance,
        /// unlike the per-call contexts in the other methods.
        /// </summary>
        private BDContextDistribucionArea BDContexto { get { if (_BDContexto == null) _BDContexto = new BDContextDistribucionArea(this.Motor); return _BDContexto; } }
       
        /// <summary>
        /// Returns the distributions of one vinculacion, or every row when NUMVINCULACION is zero
        /// or negative, reading the AreaSecundaria_MVIPP view.
        /// </summary>
        public List<AreaSecundaria_E> Filtro(AreaSecundaria_MPP Modelo)
        {
            Motor.Seguridad.Permiso("AREASECUNDARIA_TPP", "S");
            decimal CodVinculacion = 0;
            if (Modelo.NUMVINCULACION > 0)
            {
                using (VinculacionBD VinculacionBD = new VinculacionBD(this.Motor))
                {
                    CodVinculacion = VinculacionBD.ObtenerCodEmpleado(Modelo.NUMVINCULACION);
                }
            }

            // Only builds a query here; nothing is read from the database until ToList below.
            var _Distribucion = BDContexto.AreaSecundaria_MVIPP.Select(ARES => new { ARES.NUMVINCULACION, ARES.CODAREA, ARES.AREA, ARES.PORCENTAJE, ARES.FECHAINI, ARES.FECHAFIN });

            // A positive NUMVINCULACION narrows the query; any other value leaves it unfiltered,
            // so all rows are returned.
            if (Modelo.NUMVINCULACION > 0)
            {
                _Distribucion = _Distribucion.Where(m => m.NUMVINCULACION == Modelo.NUMVINCULACION);
            }

            // ToList runs the query first, so CODAREA.ToString() and the copy into
            // AreaSecundaria_E happen in memory rather than being translated to SQL.
            var _Distribucions = _Distribucion.ToList().Select(x => new AreaSecundaria_E { NUMVINCULACION = x.NUMVINCULACION, CODAREA = x.CODAREA.ToString(), AREA = x.AREA, PORCENTAJE = x.PORCENTAJE, FECHAINI = x.FECHAINI, FECHAFIN = x.FECHAFIN != null ? x.FECHAFIN : null }).ToList();

            return _Distribucions;
        }

        /// <summary>
        /// Loads one row by the key NUMVINCULACION, CODAREA and FECHAINI and records an "S" audit
        /// entry with its values. The row must exist, because the audit text reads its fields
        /// directly.
        /// </summary>
        public AreaSecundaria_MPP Seleccionar(AreaSecundaria_MPP Modelo)
        {
            Motor.Seguridad.Permiso("AREASECUNDARIA_TPP", "S");
            // The entity is returned after this context is disposed, so callers receive it
            // detached; Eliminar relies on that to attach it to its own context.
            using (BDContextDistribucionArea bDContexto = new BDContextDistribucionArea(this.Motor))
            {
                var _Distribuciones = bDContexto.AreaSecundaria_MPP.Where(cc => cc.NUMVINCULACION == Modelo.NUMVINCULACION && cc.CODAREA == Modelo.CODAREA && cc.FECHAINI == Modelo.FECHAINI).FirstOrDefault();

                decimal CodVinculacion = 0;
                using (VinculacionBD VinculacionBD = new VinculacionBD(this.Motor))
                {
                    CodVinculacion = VinculacionBD.ObtenerCodEmpleado(Modelo.NUMVINCULACION);
                }

                String Pista = "NUMVINCULACION = " + _Distribuciones.NUMVINCULACION.ToString() + " CODCENTROCOSTO = " + _Distribuciones.CODAREA.ToString()
                + " PORCENTAJE = " + _Distribuciones.PORCENTAJE.ToString() + " FECHAINI = " + _Distribuciones.FECHAINI.ToString()
                + " FECHAFIN = " + (!_Distribuciones.FECHAFIN.HasValue ? "null".ToString() : _Distribuciones.FECHAFIN.ToString())
                + " Modo = " + (_Distribuciones.Modo == null ? "null".ToString() : _Distribuciones.Modo);

                this.Motor.Auditoria.Pista(CodVinculacion, "PP", "AREASECUNDARIA_TPP", "S", Pista);

                return _Distribuciones;
            }
        }
        
        /// <summary>
        /// Overwrites a stored distribution with the caller's values and audits the new values
        /// (Modif) together with the previous ones (Pista). Throws InvalidOperationException when
        /// no row matches the key.
        /// </summary>
        public AreaSecundaria_MPP Actualizar(AreaSecundaria_MPP Modelo)
        {
            decimal CodVinculacion = 0;
            using (BDContextDistribucionArea bDContexto = new BDContextDistribucionArea(this.Motor))
            {
                Motor.Seguridad.Permiso("AREASECUNDARIA_TPP", "U");

                // Built from the incoming model, so the audit records what the row is being
                // changed to.
                var Modif = "NUMVINCULACION = " + Modelo.NUMVINCULACION.ToString() + " CODAREA = " + Modelo.CODAREA.ToString()
                    + " PORCENTAJE = " + Modelo.PORCENTAJE.ToString() + " FECHAINI = " + Modelo.FECHAINI.ToString()
                    + " FECHAFIN = " + (!Modelo.FECHAFIN.HasValue ? "null".ToString() : Modelo.FECHAFIN.ToString())
                    + " Modo = " + (Modelo.Modo == null ? "null".ToString() : Modelo.Modo);

                AreaSecundaria_MPP MPPAnt = null;
                // CODAREA and FECHAINI are part of this lookup, so the copies below leave them
                // unchanged; in practice only PORCENTAJE and FECHAFIN take new values.
                MPPAnt = bDContexto.AreaSecundaria_MPP.FirstOrDefault(x => x.NUMVINCULACION == Modelo.NUMVINCULACION && x.CODAREA == Modelo.CODAREA && x.FECHAINI == Modelo.FECHAINI);
                if (MPPAnt == null)
                    throw new InvalidOperationException("No existe el registro de AREASECUNDARIA_TPP indicado.");

                // Must be built before the assignments below: MPPAnt is the tracked entity, and
                // once it is overwritten its previous values are no longer available.
                string Pista = "NUMVINCULACION = " + MPPAnt.NUMVINCULACION.ToString() + " CODAREA = " + MPPAnt.CODAREA.ToString()
                    + " PORCENTAJE = " + MPPAnt.PORCENTAJE.ToString() + " FECHAINI = " + MPPAnt.FECHAINI.ToString()
                    + " FECHAFIN = " + (!MPPAnt.FECHAFIN.HasValue ? "null".ToString() : MPPAnt.FECHAFIN.ToString())
                    + " Modo = " + (MPPAnt.Modo == null ? "null".ToString() : MPPAnt.Modo);

                MPPAnt.CODAREA = Modelo.CODAREA;
                MPPAnt.PORCENTAJE = Modelo.PORCENTAJE;
                MPPAnt.FECHAINI = Modelo.FECHAINI;
                MPPAnt.FECHAFIN = Modelo.FECHAFIN;

                // Saved before the audit call, so an entry is written only when the update has
                // succeeded.
                bDContexto.SaveChanges();

                using (VinculacionBD VinculacionBD = new VinculacionBD(this.Motor))
                {
                    CodVinculacion = VinculacionBD.ObtenerCodEmpleado(Modelo.NUMVINCULACION);
                }

                this.Motor.Auditoria.Pista(CodVinculacion, "PP", "AREASECUNDARIA_TPP", "U", Modif, Pista);

            }

            // Returns the caller's model, not the tracked entity.
            return Modelo;
        }

        /// <summary>
        /// Adds the caller's model as a new row inside a transaction; no audit entry is written
        /// here.
        /// </summary>
        public void Insertar(AreaSecundaria_MPP Modelo)
        {
            using (BDContextDistribucionArea bDContexto = new BDContextDistribucionArea(this.Motor))
            {
                Motor.Seguridad.Permiso("AREASECUNDARIA_TPP", "I");
                using (var transaccion = bDContexto.Database.BeginTransaction())
                {
                    bDContexto.AreaSecundaria_MPP.Add(Modelo);
                    bDContexto.SaveChanges();
                    transaccion.Commit();
                }
            }
        }

        /// <summary>
        /// Deletes the row matching the model's key. Through Seleccionar it also needs "S"
        /// permission and writes an "S" audit entry before the delete. Returns true whenever no
        /// exception is thrown.
        /// </summary>
        public bool Eliminar(AreaSecundaria_MPP Modelo)
        {
            using (BDContextDistribucionArea bDContexto = new BDContextDistribucionArea(this.Motor))
            {
                Motor.Seguridad.Permiso("AREASECUNDARIA_TPP", "D");
                using (var transaccion = bDContexto.Database.BeginTransaction())
                {
                    // Seleccionar opens and disposes its own context, so the entity it returns is
                    // detached and must be attached here before Remove can act on it.
                    AreaSecundaria_MPP _Distribucion = this.Seleccionar(Modelo);
                    bDContexto.AreaSecundaria_MPP.Attach(_Distribucion);
                    bDContexto.AreaSecundaria_MPP.Remove(_Distribucion);
                    bDContexto.SaveChanges();
                    transaccion.Commit();
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when the given vinculacion, area and percentage appear in at least one
        /// payroll whose liquidation is in state 'H'. CodNomina holds the count, not a payroll
        /// code.
        /// </summary>
        public Boolean ValidacionHistoricos(String Numvinculacion, String CodArea, decimal Porcentaje)
        {
            decimal CodNomina = 0;
            using (IDbConnection connection = this.Motor.CrearConnection())
            {
                using (IDbCommand command = this.Motor.CrearCommand(connection))
                {
                    // The inner query groups by CODNOMINA, and ESTADO is fixed to 'H', so each
                    // payroll counts once. For example, payroll 10 with three concept rows gives
                    // one grouped row and a count of 1. The placeholders created by CrearParam are
                    // filled by the ValorParam calls that follow.
                    command.CommandText = @"
                                        SELECT COUNT(c.CODNOMINA) FROM 
                                        (SELECT
                                        a.CODNOMINA
                                        ,a.ESTADO
                                        FROM Liquidacion_TCL a
                                        INNER JOIN DISTRIBUCIONAREA_TCL b
                                        ON(a.NUMVINCULACION = b.NUMVINCULACION AND a.CODNOMINA = b.CODNOMINA AND a.CODCONCEPTO = b.CODCONCEPTO AND a.FECHAINI = b.FECHAINI AND a.FECHANOMINA = b.FECHANOMINA AND a.CLASECONCEPTO = b.CLASECONCEPTO)
                                        INNER JOIN AREASECUNDARIA_TPP c ON(c.NUMVINCULACION = b.NUMVINCULACION AND b.CODAREA = c.CODAREA AND b.PORCENTAJEDISTRIBUCION = c.PORCENTAJE)
                                        WHERE b.NUMVINCULACION = " + this.Motor.CrearParam(command, "NUMVINCULACION") + " AND b.CODAREA=" + this.Motor.CrearParam(command, "CODAREA") + " AND b.PORCENTAJEDISTRIBUCION=" + this.Motor.CrearParam(command, "PORCENTAJEDISTRIBUCION")+ " AND a.ESTADO = 'H'"
                                        + @" GROUP BY
                                        a.CODNOMINA
                                        ,a.ESTADO) c";
                    this.Motor.ValorParam(command, "NUMVINCULACION", Numvinculacion);
                    this.Motor.ValorParam(command, "CODAREA", CodArea);
                    this.Motor.ValorParam(command, "PORCENTAJEDISTRIBUCION", Porcentaje);

                    // The scalar is converted through its string form; a count of 2 becomes 2 and
                    // the method returns true.
                    CodNomina = Decimal.Parse(this.Motor.LeerEscalar(command, 0).ToString());
                }
            }

            if (CodNomina > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
