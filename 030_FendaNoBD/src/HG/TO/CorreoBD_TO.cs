/*
 * Reads, numbers, deletes and inserts rows of the Correo_MH email queue through the correo context
 * taken from the shared Motor. A caller can ask ObtenerMaximaSecuenciaCorreo for the last code
 * used for a recipient before inserting a row under a new code. CargarCorreo2 and BorrarCorreo
 * read or remove the rows that share one code. Each write opens its own transaction on the context
 * and commits it after SaveChanges.
 */
using FendaNo.BD.Contexto.TO;
using FendaNo.Modelo.HG.TO;
using Microsoft.EntityFrameworkCore.Storage;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace FendaNo.BD.HG.TO
{
    public class CorreoBD_TO: BaseBD
    {
        private readonly CorreoContexto_TO _contexto;

        public CorreoBD_TO(Motor motor) : base(motor)
        {
            _contexto = motor.CorreoContexto_TO;
        }

        /// <summary>
        /// Loads every queued row into memory, with no filter.
        /// </summary>
        public List<Correo_MH_TO> CargarCorreo()
        {
            return _contexto.Correo_MH.ToList();
        }

        public decimal ObtenerMaximaSecuenciaCorreo(string Para)
        {
            // Takes the highest CODCORREO queued for this recipient. With no rows, it returns zero.
            return _contexto.Correo_MH.Where(m => m.PARA == Para).Max(m => (decimal?)m.CODCORREO) ?? 0;
        }



        /// <summary>
        /// Returns all rows with the given code, so an unknown code gives an empty list.
        /// </summary>
        public List<Correo_MH_TO> CargarCorreo2(decimal CodCorreo)
        {
            return _contexto.Correo_MH.Where(q => q.CODCORREO == CodCorreo).ToList();
        }

        /// <summary>
        /// Removes every row carrying the code inside one transaction. If SaveChanges throws, the
        /// using block disposes the transaction uncommitted and true is never returned.
        /// </summary>
        public bool BorrarCorreo(decimal CodCorreo)
        {
            using (IDbContextTransaction trans = _contexto.Database.BeginTransaction())
            {
                var contratos = _contexto.Correo_MH.Where(x => x.CODCORREO == CodCorreo);
                if (contratos != null)
                    _contexto.Correo_MH.RemoveRange(contratos);

                var correo = _contexto.Correo_MH.FirstOrDefault(x => x.CODCORREO == CodCorreo);
                if (correo != null)
                    _contexto.Remove(correo);

                _contexto.SaveChanges();
                trans.Commit();
                return true;
            }
        }



        /// <summary>
        /// Builds one row from the arguments and saves it under a transaction. The code is stored
        /// as given, with no check against existing rows.
        /// </summary>
        public void InsertarCorreo(decimal CodCorreo, string Para, string Asunto, string Cuerpo, string Formato)
        {
            using (IDbContextTransaction trans = _contexto.Database.BeginTransaction())
            {
                var correo = new Correo_MH_TO();
                correo.CODCORREO = CodCorreo;
                correo.PARA = Para;
                correo.ASUNTO = Asunto;
                correo.CUERPO = Cuerpo;
                correo.FORMATO = Formato;
                _contexto.Correo_MH.AddAsync(correo);
                _contexto.SaveChanges();
                trans.Commit();
            }

        }


    }
}
