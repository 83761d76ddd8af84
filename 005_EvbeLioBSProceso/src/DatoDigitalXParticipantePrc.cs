/*
 * Forwards rows of the typed DATODIGITALXPARTICIPANTE_TBS table to DatoDigitalXParticipanteBD.
 * Each operation opens a new data-access object in a using block and passes it the esHumanoEL flag
 * set at construction. It returns the data layer's row, table or bool unchanged. CrearModelo
 * builds a row of the right shape for the methods that take a Modelo.
 */
using EVROLIN.HG.BD;
using EvbeLio.BS.BD;
using EVROLIN.HG.Proceso;
//begin-custom-code

using EVROLIN.HG.Comun;
//end-custom-code



namespace EvbeLio.BS.Proceso
{

	public class DatoDigitalXParticipantePrc:BasePrc
	{
        //begin-custom-code

        public bool esHumanoEL = false;
        //end-custom-code

        public DatoDigitalXParticipantePrc(Motor MotorBD, bool HumanoEL):base(MotorBD)
		{

            //begin-custom-code
            esHumanoEL = HumanoEL;
            //end-custom-code
		}

		/// <summary>
		/// The row is added to a brand-new table that belongs to no DataSet. Its decimal arguments
		/// are -1, its strings empty, its byte array empty and its date DateTime.MinValue.
		/// </summary>
		public EvbeLio.BS.BD.DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSRow CrearModelo()
		{
			return new EvbeLio.BS.BD.DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSDataTable().AddDATODIGITALXPARTICIPANTE_TBSRow(decimal.MinusOne, string.Empty, decimal.MinusOne, string.Empty, new byte[] {  }, decimal.MinusOne, string.Empty, System.DateTime.MinValue, decimal.MinusOne);
		}

		public EvbeLio.BS.BD.DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSRow Insertar(EvbeLio.BS.BD.DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSRow Modelo)
		{
			// esHumanoEL is passed to every DatoDigitalXParticipanteBD this class creates, so the
			// value chosen at construction applies to all calls.
			using (DatoDigitalXParticipanteBD bdDatoDigitalXParticipante = new DatoDigitalXParticipanteBD(Motor,esHumanoEL))
			{
				return bdDatoDigitalXParticipante.Insertar(Modelo);
			}
		}

		public bool Eliminar(EvbeLio.BS.BD.DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSRow Modelo)
		{
			using (DatoDigitalXParticipanteBD bdDatoDigitalXParticipante = new DatoDigitalXParticipanteBD(Motor,esHumanoEL))
			{
				return bdDatoDigitalXParticipante.Eliminar(Modelo);
			}
		}

        /// <summary>
        /// Takes the same model row as Eliminar but calls a different delete method,
        /// EliminarEquipo, on the data layer.
        /// </summary>
        public bool EliminarEquipo(EvbeLio.BS.BD.DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSRow Modelo)
        {
            using (DatoDigitalXParticipanteBD bdDatoDigitalXParticipante = new DatoDigitalXParticipanteBD(Motor, esHumanoEL))
            {
                return bdDatoDigitalXParticipante.EliminarEquipo(Modelo);
            }
        }

        public bool EliminarParticipante(EvbeLio.BS.BD.DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSRow Modelo)
        {
            using (DatoDigitalXParticipanteBD bdDatoDigitalXParticipante = new DatoDigitalXParticipanteBD(Motor, esHumanoEL))
            {
                return bdDatoDigitalXParticipante.EliminarParticipante(Modelo);
            }
        }

        public EvbeLio.BS.BD.DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSRow Seleccionar(EvbeLio.BS.BD.DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSRow Modelo)
		{
			using (DatoDigitalXParticipanteBD bdDatoDigitalXParticipante = new DatoDigitalXParticipanteBD(Motor,esHumanoEL))
			{
				return bdDatoDigitalXParticipante.Seleccionar(Modelo);
			}
		}

		/// <summary>
		/// Two Filtrar overloads: this one filters by codEquipo and NumDocumento, the one below by
		/// NumDocumento alone.
		/// </summary>
		public EvbeLio.BS.BD.DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSDataTable Filtrar(decimal codEquipo, string NumDocumento)
		{
			using (DatoDigitalXParticipanteBD bdDatoDigitalXParticipante = new DatoDigitalXParticipanteBD(Motor,esHumanoEL))
			{
				return bdDatoDigitalXParticipante.Filtrar(codEquipo,NumDocumento);
			}
		}

        public EvbeLio.BS.BD.DatoDigitalXParticipanteDs.DATODIGITALXPARTICIPANTE_TBSDataTable Filtrar(string NumDocumento)
        {
            using (DatoDigitalXParticipanteBD bdDatoDigitalXParticipante = new DatoDigitalXParticipanteBD(Motor, esHumanoEL))
            {
                return bdDatoDigitalXParticipante.Filtrar(NumDocumento);
            }
        }

    }

}
