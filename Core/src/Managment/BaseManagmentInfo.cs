/*
 * Holds zoom levels and view modes for four displays: partitions, partition groups, relay groups
 * and extinguishers. Each zoom setter keeps only values of at least 10. View properties accept any
 * value.
 */
namespace Core.Managment
{
	public class BaseManagmentInfo
	{
		public int ZoomPartitions
		{
			get { return zoomPartitions; }
			// Values below 10 are ignored without error: setting 5 leaves the previous value,
			// while setting 12 stores it. The other three zoom setters follow the same rule.
			set { if (value >= 10) zoomPartitions = value; }
		}

		public int ZoomGroupPartitions
		{
			get { return zoomGroupPartitions; }
			set { if (value >= 10) zoomGroupPartitions = value; }
		}

		public int ZoomGroupRelay
		{
			get { return zoomGroupRelay; }
			set { if (value >= 10) zoomGroupRelay = value; }
		}

		public int ZoomExtinguishers
		{
			get { return zoomExtinguishers; }
			set { if (value >= 10) zoomExtinguishers = value; }
		}

		public ManagmentView ViewPartitions
		{
			get { return viewPartitions; }
			set { viewPartitions = value; }
		}

		public ManagmentView ViewGroupPartitions
		{
			get { return viewGroupPartitions; }
			set { viewGroupPartitions = value; }
		}

		public ManagmentView ViewGroupRelay
		{
			get { return viewGroupRelay; }
			set { viewGroupRelay = value; }
		}

		public ManagmentView ViewExtinguishers
		{
			get { return viewExtinguishers; }
			set { viewExtinguishers = value; }
		}

    /// <summary>
    /// Zoom fields start at 0, so a zoom reads 0 until a value of 10 or more has been set.
    /// </summary>
    private int zoomPartitions;
    private int zoomGroupPartitions;
    private int zoomGroupRelay;
    private int zoomExtinguishers;
    private ManagmentView viewPartitions;
    private ManagmentView viewGroupPartitions;
    private ManagmentView viewGroupRelay;
    private ManagmentView viewExtinguishers;
	}
}
