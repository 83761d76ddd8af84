/*
 * Stores and queries working-day records and reads the lookup tables used with them. Insert,
 * update, selection and delete each open their own context, and insert and delete also wrap the
 * save in a transaction. Filtering, the lookups and the query inside Seleccionar go through the
 * single context built in the constructor, which stays open for as long as the instance lives. New
 * keys come from a database sequence, and some lookups depend on configuration entries read
 * through Motor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using EVROLIN.HG.BD;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System.Data.Entity;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.CL.Modelo;

namespace EvbeLio.PP.BD
{
    public class JornadaLaboralBD : BaseBD
    {
        private IDbConnection cnBD;
        /// <summary>
        /// Because this context outlives each call, the entities it has loaded stay tracked across
        /// calls on the same instance.
        /// </summary>
        private BDContextDistribucionBolsaHoraExtra _contexto;
        public DbContextTransaction Transaction { get; set; }
        public JornadaLaboralBD(Motor motorBD)
            : base(motorBD)
        {
            cnBD = Motor.CrearConnection();
            _contexto = new BDContextDistribucionBolsaHoraExtra(Motor);
        }
        public void Insertar(JornadaLaboral_MPP Modelo)
        {
            using (BDContextDistribucionBolsaHoraExtra db = new BDContextDistribucionBolsaHoraExtra(Motor))
            using (DbContextTransaction transaction = db.Database.BeginTransaction())
            {

                // The key always comes from the JORNADALABORAL_TPP sequence and overwrites any
                // CODJORNADALABORAL already set on the incoming model.
                decimal codcargopendiente = Convert.ToDecimal(Motor.ValorSecuencia("JORNADALABORAL_TPP"));
                Modelo.CODJORNADALABORAL = codcargopendiente;
                db.JornadaLaboral_MPP.Add(Modelo);
                db.SaveChanges();
                // Commit runs only after SaveChanges succeeds; if the save throws, the transaction
                // is disposed without a commit.
                transaction.Commit();
            }

        }

        public JornadaLaboral_MPP Actualizar(JornadaLaboral_MPP Modelo)
        {
            using (BDContextDistribucionBolsaHoraExtra db = new BDContextDistribucionBolsaHoraExtra(Motor))
            {
                // If no row has this key, actulizaModelo is null and the first assignment below
                // throws.
                var actulizaModelo = db.JornadaLaboral_MPP.Where(x => x.CODJORNADALABORAL == Modelo.CODJORNADALABORAL).FirstOrDefault();
                // Every mapped field is copied, including the creation date, so the caller must
                // send a complete model; a null field on the input replaces the stored value.
                actulizaModelo.CODJORNADALABORAL = Modelo.CODJORNADALABORAL;
                actulizaModelo.JORNADALABORAL = Modelo.JORNADALABORAL;
                actulizaModelo.CODCARGOTIPO = Modelo.CODCARGOTIPO;
                actulizaModelo.FECHAINI = Modelo.FECHAINI;
                actulizaModelo.FECHAFIN = Modelo.FECHAFIN;
                actulizaModelo.HORAS = Modelo.HORAS;
                actulizaModelo.ESTADO = Modelo.ESTADO;
                actulizaModelo.FECHACREACION = Modelo.FECHACREACION;
                actulizaModelo.FECHAMODIFICACION = Modelo.FECHAMODIFICACION;
                actulizaModelo.CODMEDIDATIEMPOPH = Modelo.CODMEDIDATIEMPOPH;
                actulizaModelo.CODTIPOJORNADA = Modelo.CODTIPOJORNADA;
                db.SaveChanges();
            }
            // The instance passed in is returned, not the entity as it was saved.
            return Modelo;
        }
        /// <summary>
        /// Jornadas que cumplen los criterios dados; un criterio sin valor no filtra y el nombre se busca por contenido.
        /// </summary>
        public List<JornadaLaboral_MPP> Filtro(JornadaLaboralFiltro Modelo)
        {
            // Every criterion that has a value narrows the result, and all of them must hold:
            // JORNADALABORAL "Noche" with ESTADO "A" returns active rows whose name contains
            // "Noche".
            var consulta = _contexto.JornadaLaboral_MPP.AsQueryable();
            if (Modelo.CODJORNADALABORAL.HasValue) consulta = consulta.Where(x => x.CODJORNADALABORAL == Modelo.CODJORNADALABORAL.Value);
            if (!string.IsNullOrWhiteSpace(Modelo.JORNADALABORAL)) consulta = consulta.Where(x => x.JORNADALABORAL.Contains(Modelo.JORNADALABORAL));
            if (!string.IsNullOrWhiteSpace(Modelo.CODCARGOTIPO)) consulta = consulta.Where(x => x.CODCARGOTIPO == Modelo.CODCARGOTIPO);
            if (!string.IsNullOrWhiteSpace(Modelo.ESTADO)) consulta = consulta.Where(x => x.ESTADO == Modelo.ESTADO);
            // Together with the FECHAFIN check, this keeps only rows that start on or after the
            // given start and end on or before the given end, so each row lies wholly inside the
            // range.
            if (Modelo.FECHAINI.HasValue) consulta = consulta.Where(x => x.FECHAINI >= Modelo.FECHAINI.Value);
            if (Modelo.FECHAFIN.HasValue) consulta = consulta.Where(x => x.FECHAFIN <= Modelo.FECHAFIN.Value);
            if (Modelo.CODMEDIDATIEMPOPH.HasValue) consulta = consulta.Where(x => x.CODMEDIDATIEMPOPH == Modelo.CODMEDIDATIEMPOPH.Value);
            if (Modelo.CODTIPOJORNADA.HasValue) consulta = consulta.Where(x => x.CODTIPOJORNADA == Modelo.CODTIPOJORNADA.Value);
            return consulta.OrderBy(x => x.CODJORNADALABORAL).ToList();
        }

        public JornadaLaboralFiltro Seleccionar(JornadaLaboralFiltro Modelo)
        {
            using (BDContextDistribucionBolsaHoraExtra db = new BDContextDistribucionBolsaHoraExtra(Motor))
            {
                var SeleccionarJornadaLaboral = _contexto.JornadaLaboral_MPP.Where(x => x.CODJORNADALABORAL == Modelo.CODJORNADALABORAL).FirstOrDefault();
                // The audit entry of type "S" is written before the null check, so a lookup that
                // finds nothing is logged as well.
                Motor.Auditoria.Pista("PP", "JORNADALABORAL_TPP", "S", Motor.Auditoria.SerializarObjetoJson(SeleccionarJornadaLaboral));

                if (SeleccionarJornadaLaboral == null) return null;
                return new JornadaLaboralFiltro
                {
                    CODJORNADALABORAL = SeleccionarJornadaLaboral.CODJORNADALABORAL,
                    JORNADALABORAL = SeleccionarJornadaLaboral.JORNADALABORAL,
                    CODCARGOTIPO = SeleccionarJornadaLaboral.CODCARGOTIPO,
                    FECHAINI = SeleccionarJornadaLaboral.FECHAINI,
                    FECHAFIN = SeleccionarJornadaLaboral.FECHAFIN,
                    HORAS = SeleccionarJornadaLaboral.HORAS,
                    ESTADO = SeleccionarJornadaLaboral.ESTADO,
                    FECHACREACION = SeleccionarJornadaLaboral.FECHACREACION,
                    FECHAMODIFICACION = SeleccionarJornadaLaboral.FECHAMODIFICACION,
                    CODMEDIDATIEMPOPH = SeleccionarJornadaLaboral.CODMEDIDATIEMPOPH,
                    CODTIPOJORNADA = SeleccionarJornadaLaboral.CODTIPOJORNADA
                };
            }
        }


        public bool Eliminar(JornadaLaboral_MPP Modelo)
        {
            bool Eliminar = false;
            using (BDContextDistribucionBolsaHoraExtra db = new BDContextDistribucionBolsaHoraExtra(Motor))
            using (DbContextTransaction transaction = db.Database.BeginTransaction())
            {
                // If nothing matches, Delete is null and Remove throws, so the transaction is
                // never committed and the method throws instead of returning false.
                var Delete = db.JornadaLaboral_MPP.Where(x => x.CODJORNADALABORAL == Modelo.CODJORNADALABORAL).FirstOrDefault();
                db.JornadaLaboral_MPP.Remove(Delete);
                db.SaveChanges();
                transaction.Commit();
                Eliminar = true;
            }
            // Whenever the method returns normally the value is true, and failures reach the
            // caller as exceptions.
            return Eliminar;
        }

        public List<Turno_MPP> ObtenerTurno()
        {
            return _contexto.Turno_MPP.ToList();
        }

        public List<CargoTipo_MPP> ObtenerCargoTipo()
        {
            // Entry 6488 is read as a comma-separated list of cargo-type codes, with "0" passed as
            // the second argument: "3,7" becomes ["3","7"] and returns those two types, while "0"
            // keeps the array ["0"] and matches only a code equal to "0". Parts are not trimmed,
            // so "3, 7" yields " 7".
            string CodCargoTipo = Motor.LeerConfiguracion(6488, "0");
            var ArrayCodCargoTipo = new string[] { "0" };
            if (!CodCargoTipo.Equals("0"))
                ArrayCodCargoTipo = CodCargoTipo.Split(',').ToArray();
            return _contexto.CargoTipo_MPP.Where(x => ArrayCodCargoTipo.Contains(x.CODCARGOTIPO)).ToList();
        }

        public JornadaLaboral_MPP SeleccionarPorVigencia(JornadaLaboral_MPP Modelo)
        {
            // Returns an active row of the same cargo type, other than the model itself, that
            // starts before the model's start. With no ordering, which row comes back is not fixed
            // when several match, and null means there is none.
            return _contexto.JornadaLaboral_MPP.Where(x => x.CODJORNADALABORAL != Modelo.CODJORNADALABORAL && x.CODCARGOTIPO == Modelo.CODCARGOTIPO && x.ESTADO == "A" && Modelo.FECHAINI > x.FECHAINI).FirstOrDefault();
        }
        public List<MedidaTiempoPH_MPP> ObtenerMedidaTiempo()
        {
            return _contexto.MedidaTiempoPH_MPP.ToList();
        }

        public ValorGrupo_MCL ObtenerValorGrupoCarceles(string CodDependencia, string CodDependenciaEncargo)
        {
            // Matches a CARCELES group entry that has already started and either has no end or has
            // not ended yet, and whose ELEMENTO equals either dependency code. Without ordering,
            // the first match is returned.
            return _contexto.ValorGrupo_MCL.Where(x => x.GRUPO == "CARCELES" && x.FECHAINI <= DateTime.Now && (x.FECHAFIN >= DateTime.Now || x.FECHAFIN == null) && (x.ELEMENTO.Equals(CodDependencia) || x.ELEMENTO.Equals(CodDependenciaEncargo))).FirstOrDefault();
        }
    }
}
