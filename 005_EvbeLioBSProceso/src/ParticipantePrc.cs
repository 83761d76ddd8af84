/*
 * Lists and deletes activity participants through ParticipanteBD, building a new instance from
 * Motor for each operation. The Equals, GetHashCode and ToString overrides only forward to the
 * base class.
 */
using System;
using EvbeLio.BS.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using System.Data;
using System.Data.SqlClient;

namespace EvbeLio.BS.Proceso
{
    
    public class ParticipantePrc : BasePrc
    {
        /// <summary>
        /// Contructor publico del proceso de Participante, Requiere el Motor de BD
        /// </summary>
        /// <param name="MotorBD">Motor de Base de Datos</param>
        public ParticipantePrc(Motor MotorBD) : base(MotorBD) { ParticipanteBD bdParticipante = new ParticipanteBD(Motor); }

        /// <summary>
        /// These three overrides forward to the base, so equality, hashing and text stay whatever
        /// BasePrc defines.
        /// </summary>
        public override bool Equals(Object obj) { return base.Equals(obj); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return base.ToString(); }

        /// <summary>
        /// The eight string filters are forwarded in this order to ParticipanteBD.CargarFiltro; the
        /// command is returned for the caller to execute.
        /// </summary>
        public IDbCommand CargarFiltro(string CodActividad, 
                                        string CodActividadTipo, 
                                        string CodEstado, 
                                        string TipoDoc, 
                                        string NumDocParticiparte, 
                                        string CodEmpleado, 
                                        string Relacion, 
                                        string CodEquipo)
        {
            ParticipanteBD bdParticipante = new ParticipanteBD(Motor);

            IDbCommand Cmd = bdParticipante.CargarFiltro(CodActividad, CodActividadTipo, CodEstado, TipoDoc, NumDocParticiparte, CodEmpleado, Relacion, CodEquipo);
            return Cmd;
        }

        /// <summary>
        /// A participant is identified by activity code plus document number. The using disposes
        /// the ParticipanteBD even when the delete throws.
        /// </summary>
        public void Borrar(decimal CodActividad, string NumDocParticipante)
        {
            using (ParticipanteBD bdParticipante = new ParticipanteBD(Motor))
            {
                bdParticipante.Borrar(CodActividad, NumDocParticipante);
            }
        }
    }
}
