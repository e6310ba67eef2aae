/*
 * Turns two successive raw counter readings from a controller into traffic rates, load
 * percentages, a smoothed average and an error share. The constructor copies the three counters
 * and stamps the current time. With no previous reading it marks the reading as unprocessed;
 * otherwise it derives every figure from the difference to the previous reading. Each reading
 * therefore depends on the one before it, so callers must feed readings in order and pass the last
 * result back in. Rates are capped by a ceiling chosen by the encryption flag, and all state is
 * serialized as a data contract.
 */
using System;
using System.Runtime.Serialization;

namespace Core.Events
{
	/// <summary>
	/// Структура возвращаемая контроллером и содержащая
	/// сырые данные по трафику и ошибкам в процентном выражении и сколько данных передал или принял
	/// контроллер.
	/// </summary>
    [DataContract]
    public class TrafficData : IEquatable<TrafficData>, ICloneable
    {
        /// <summary>
        /// Rate ceilings per second, picked by MaxTraf: the first without encryption, the second
        /// with it.
        /// </summary>
        private const int TRAF100 = 225;
        private const int EncryptTRAF100 = 163;

        [DataMember]
        private double currentTraffic;
        [DataMember]
        private double currentTrafficPercent;
        [DataMember]
        private double avgTrafficPercent;
        [DataMember]
        private double avgTraffic = -1f;
        [DataMember]
        private double errorsCount;
        [DataMember]
        private double errorsPercent;
        [DataMember]
        private bool isProcess;

        [DataMember]
        private readonly bool encryption;
        [DataMember]
        private readonly int transmission_errors;
        [DataMember]
        private readonly int layer2_received;
        [DataMember]
        private readonly int layer3_transmitted;
        [DataMember]
        private DateTime time;

        public TrafficData(IRetrieveStatus data, TrafficData lastData, bool encryption)
        {
            this.encryption = encryption;
            // Time must be set before Process runs, since the interval to the previous reading is
            // measured from it.
            this.time = DateTime.Now;
            transmission_errors = data.TransmissionErrors;
            layer2_received = data.Layer2Received;
            layer3_transmitted = data.Layer3Transmitted;
            // Without a previous reading nothing can be derived, so all rates stay 0, the average
            // stays -1 and IsProcess is false.
            if (lastData == null)
            {
                Process();
            }
            else
            {
                Process(lastData);
            }
        }

        public int Transmission_errors
        {
            get { return transmission_errors; }
        }

        public int Layer2_received
        {
            get { return layer2_received; }
        }

        public int Layer3_transmitted
        {
            get { return layer3_transmitted; }
        }

        public DateTime Time 
        {
            get { return time; }
        }

        public bool IsProcess
        {
            get { return isProcess; }
        }

        public double CurrentTraffic
        {
            get { return currentTraffic; }
        }

        public double AvgTraffic
        {
            get { return avgTraffic; }
        }

        public double CurrentTrafficPercent
        {
            get { return currentTrafficPercent; }
        }

        public double AvgTrafficPercent
        {
            get { return avgTrafficPercent; }
        }

        public double ErrorsCount
        {
            get { return errorsCount; }
        }

        public double ErrorsPercent
        {
            get { return errorsPercent; }
        }

        private void Process() 
        {
            isProcess = false;
        }

        private void Process(TrafficData lastDescription) 
        {
            double total;
            // If either counter went backwards, the previous reading's CurrentTraffic is taken as
            // the total instead of a difference.
            if (layer2_received < lastDescription.Layer2_received || layer3_transmitted < lastDescription.Layer3_transmitted)
            {
                total = lastDescription.CurrentTraffic;
            }
            else
            {
                // The mask keeps each difference within 16 bits, so 70000 becomes 4464. For
                // example, received going from 100 to 160 and transmitted from 50 to 90 give a
                // total of 100.
                int delta1 = (layer2_received - lastDescription.Layer2_received) & 0xFFFF;
                int delta2 = (layer3_transmitted - lastDescription.Layer3_transmitted) & 0xFFFF;
                total = delta1 + delta2;
            }
            double dt = (time - lastDescription.Time).TotalMilliseconds;
            
            // Continuing the example over 2000 ms: 1000 * 100 / 2000 = 50 per second, and without
            // encryption 100 * 50 / 225 gives about 22.2 percent. A zero interval with a positive
            // total gives infinity, which the cap turns into the ceiling.
            currentTraffic = 1000 * total / dt; // traffic per second
            if (currentTraffic > MaxTraf())
                currentTraffic = MaxTraf();
            currentTrafficPercent = 100 * currentTraffic / MaxTraf();
            if (currentTrafficPercent > 100)
                currentTrafficPercent = 100;

            if (lastDescription.AvgTraffic == -1)
            {
                avgTraffic = currentTraffic;
            }
            else
            {
                // Exponential smoothing with weight 0.1 on the new rate: a previous average of 40
                // and a current rate of 50 give 41.
                avgTraffic = 0.9 * lastDescription.AvgTraffic + 0.1 * currentTraffic;
            }

            if (avgTraffic > MaxTraf())
                avgTraffic = MaxTraf();
            avgTrafficPercent = 100 * avgTraffic / MaxTraf();
            if (avgTrafficPercent > 100)
                avgTrafficPercent = 100;
            
            
            // As with traffic, a falling error counter repeats the previous error count instead of
            // computing a negative difference.
            if (transmission_errors < lastDescription.Transmission_errors)
            {
                errorsCount = lastDescription.ErrorsCount;
            }
            else
            {
                errorsCount = (transmission_errors - lastDescription.Transmission_errors) & 0xFFFF;
            }

			// Errors are measured against the smoothed traffic, so 5 errors with an average of 45
			// give 10 percent. The check avoids dividing by zero when both are 0.
			if (errorsCount + avgTraffic != 0)
			{
				errorsPercent = 100 * errorsCount / (errorsCount + avgTraffic);
			}
			else
			{
				errorsPercent = 0;
			}

            isProcess = true;
        }

        private int MaxTraf() 
        {
            if (!encryption)
            {
                return TRAF100;
            }
            else
            {
                return EncryptTRAF100;
            }
        }

        #region ICloneable Members

        /// <summary>
        /// Builds the copy through the constructor with no previous reading, so nothing is
        /// computed, then overwrites the time and every derived field with this instance's values.
        /// </summary>
        public object Clone()
        {
            IRetrieveStatus status = new IRetrieveStatus();
            status.TransmissionErrors = transmission_errors;
            status.Layer2Received = layer2_received;
            status.Layer3Transmitted = layer3_transmitted;
            TrafficData result = new TrafficData(status, null, encryption);
            result.time = time;
            result.currentTraffic = currentTraffic;
            result.currentTrafficPercent = currentTrafficPercent;
            result.avgTraffic = avgTraffic;
            result.avgTrafficPercent = avgTrafficPercent;
            result.errorsCount = errorsCount;
            result.errorsPercent = errorsPercent;
            result.isProcess = isProcess;
            return result;
        }

        #endregion

        #region IEquatable<TrafficData> Members

        /// <summary>
        /// Readings are equal only when their time stamps and counters are identical; the derived
        /// doubles may differ by less than 0.000001.
        /// </summary>
        public bool Equals(TrafficData other)
        {
            if (other == null || other.time != time)
                return false;
            if (Math.Abs(other.currentTraffic - currentTraffic) < 0.000001 &&
                Math.Abs(other.currentTrafficPercent - currentTrafficPercent) < 0.000001 &&
                Math.Abs(other.avgTraffic - avgTraffic) < 0.000001 &&
                Math.Abs(other.avgTrafficPercent - avgTrafficPercent) < 0.000001 &&
                Math.Abs(other.errorsCount - errorsCount) < 0.000001 &&
                Math.Abs(other.errorsPercent - errorsPercent) < 0.000001 &&
                other.isProcess == isProcess &&
                other.encryption == encryption &&
                other.transmission_errors == transmission_errors &&
                other.layer2_received == layer2_received &&
                other.layer3_transmitted == layer3_transmitted)
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
