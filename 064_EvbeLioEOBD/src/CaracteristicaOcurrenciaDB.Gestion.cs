/*
 * Data-access methods for occurrence characteristic rows and the occurrence's cargo/dependency
 * row, each opening its own BDContextoCaracteristicaOcurrencia over the shared Motor and disposing
 * it before returning. Selection builds one query by adding a filter for each model field that
 * carries a value, then takes the first match. Updating only closes an open row by setting its end
 * date. Selecting and inserting characteristic rows first call a permission check through
 * Motor.Seguridad, and insertion then writes an audit trail.
 */
namespace EvbeLio.EO.BD
{
    using EVROLIN.HG.BD;
    using EvbeLio.EO.BD.Contexto;
    using EvbeLio.EO.Modelo;
    using System;
    using System.Data;
    using System.Data.Entity;
    using System.Data.SqlClient;
    using System.Linq;

    public partial class CaracteristicaOcurrenciaDB : BaseBD
    {
        /// <summary>
        /// Counts the occurrence's rows whose end date is open (null) or later than FechaFinal,
        /// returned as decimal; for example rows ending null and after FechaFinal give 2, while a
        /// row ending earlier is not counted.
        /// </summary>
        public decimal ContieneProrroga(decimal CodOcurrencia, DateTime FechaFinal)
        {
            using (BDContextoCaracteristicaOcurrencia Contexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                return Contexto.CaracteristicaOcurrencia_MEO.Where(c => c.CODOCURRENCIA == CodOcurrencia && (c.FECHAFINAL == null || c.FECHAFINAL > FechaFinal)).Select(c => c.CODOCURRENCIA).ToList().Count();
            }
        }

        /// <summary>
        /// Proceso de Seleccion
        /// </summary>
        public CaracteristicaOcurrencia_MEO Seleccionar(CaracteristicaOcurrencia_MEO Modelo, DateTime FechaRetiro, bool Vinculacion = false)
        {
            Motor.Seguridad.Permiso("CARACTERISTICAOCURRENCIA_TEO", "S");
            using (BDContextoCaracteristicaOcurrencia Contexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                // Starts from every row; each following condition narrows the query, which only
                // runs in the database at FirstOrDefault.
                var consulta = Contexto.CaracteristicaOcurrencia_MEO.Select(cc => cc);

                if (Modelo.CODEMPLEADOTITULAR > 0)
                    consulta = consulta.Where(x => x.CODEMPLEADOTITULAR == Modelo.CODEMPLEADOTITULAR);
                if (!string.IsNullOrEmpty(Modelo.CODDEPENDENCIA))
                    consulta = consulta.Where(x => x.CODDEPENDENCIA == Modelo.CODDEPENDENCIA);
                if (Modelo.CODEMPLEADOTITULAR > 0)
                    consulta = consulta.Where(x => x.CODEMPLEADOTITULAR == Modelo.CODEMPLEADOTITULAR);
                if (Modelo.CODOCURRENCIA > 0)
                    consulta = consulta.Where(x => x.CODOCURRENCIA == Modelo.CODOCURRENCIA);
                // A default DateTime means no date was given, so this filter is skipped.
                if (Modelo.FECHAINICIAL != new DateTime())
                    consulta = consulta.Where(x => x.FECHAINICIAL == Modelo.FECHAINICIAL);
                // With Vinculacion, keeps rows still open at FechaRetiro (no end, or ending on or
                // after it) that hold "S" in either flag; the next branch also requires the start
                // to be on or before FechaRetiro.
                if(FechaRetiro != new DateTime() && Vinculacion)
                    consulta = consulta.Where(x => (x.FECHAFINAL == null || (x.FECHAFINAL.HasValue && FechaRetiro <= x.FECHAFINAL)) && (x.VACANTETEMPORALPRORROGA.Equals("S") || x.VACANTEDEFINITIVACONTINUIDAD.Equals("S") ));
                if (FechaRetiro != new DateTime() && !Vinculacion)
                    consulta = consulta.Where(x => x.FECHAINICIAL <= FechaRetiro && (x.FECHAFINAL == null || (x.FECHAFINAL.HasValue && FechaRetiro <= x.FECHAFINAL)) && (x.VACANTETEMPORALPRORROGA.Equals("S") || x.VACANTEDEFINITIVACONTINUIDAD.Equals("S") ));
                if (Modelo.CODCARACTERISTICAOCURRENCIA > 0)
                    consulta = consulta.Where(x => x.CODCARACTERISTICAOCURRENCIA == Modelo.CODCARACTERISTICAOCURRENCIA);

                // No ordering is applied, so with several matches the database decides which row
                // comes back; null when nothing matches.
                return consulta.FirstOrDefault();
            }
        }




        public CargoDepOcurrencia_MEO Seleccionar(CargoDepOcurrencia_MEO Modelo)
        {
            using (BDContextoCaracteristicaOcurrencia Contexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                // Only CODOCURRENCIA is used as a filter; returns the first match or null.
                var Datos = Contexto.CargoDepOcurrencia_MEO.Where(x => x.CODOCURRENCIA == Modelo.CODOCURRENCIA).FirstOrDefault();
                return Datos;
            }
        }


        /// <summary>
        /// Proceso de Actualizacion
        /// </summary>
        public CaracteristicaOcurrencia_MEO Actualizar(CaracteristicaOcurrencia_MEO Modelo)
        {
            using (BDContextoCaracteristicaOcurrencia Contexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                CaracteristicaOcurrencia_MEO vModelo = null;
                // Looks for the titular employee's row that is still open (no end date) and starts
                // on the model's start date.
                vModelo = Contexto.CaracteristicaOcurrencia_MEO.Where(x => x.CODEMPLEADOTITULAR == Modelo.CODEMPLEADOTITULAR && x.FECHAFINAL == null && x.FECHAINICIAL == Modelo.FECHAINICIAL).FirstOrDefault();
                // Saves only when such a row exists and an end date was supplied; in every case
                // the caller's model is returned as passed.
                if (vModelo != null && Modelo.FECHAFINAL != null)
                {
                    vModelo.FECHAFINAL = Modelo.FECHAFINAL;
                    Contexto.SaveChanges();
                }
            }
            return Modelo;
        }

        /// <summary>
        /// Proceso de Insercion
        /// </summary>
        public void Insertar(CaracteristicaOcurrencia_MEO Modelo, bool Formulario = false)
        {
            using (BDContextoCaracteristicaOcurrencia Contexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                Motor.Seguridad.Permiso("CARACTERISTICAOCURRENCIA_TEO", "I");
                // Add returns the tracked entity, which after SaveChanges carries any values set
                // by the store and is what the audit serializes.
                Modelo = Contexto.CaracteristicaOcurrencia_MEO.Add(Modelo);
                Contexto.SaveChanges();
            }
            // Runs after the context is disposed; skipped when called with Formulario or when the
            // certificate user equals the literal shown.
            if (!Formulario && Motor.Certificado.Usuario != "humano")
            {
                string vDatosJson = Motor.Auditoria.SerializarObjetoJson(Modelo);
                Motor.Auditoria.Pista(Modelo.CODEMPLEADOTITULAR, "EO", "595", "I", vDatosJson);
            }
        }

    }
}
