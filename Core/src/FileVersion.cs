/*
 * Plain holder of four version and type strings plus a BuilderTypeEnum system type. Each value is
 * exposed through a get/set property over its own backing field with no checks, so unset strings
 * stay null and SystemType keeps the enum's default value until assigned.
 */
using Core.tree.TreeBuilders;
namespace Core
{
    public class FileVersion
	{
		private string BFVersion_;
		private string ProgrammVersion_;
		private string ProgrammType_;
		private string SupportVersion_;
		private BuilderTypeEnum bte_;

        public string BFVersion
		{
			get
			{
				return this.BFVersion_;
			}
			set
			{
				this.BFVersion_ = value;
			}
		}
        public string ProgrammVersion
		{
			get
			{
				return this.ProgrammVersion_;
			}
			set
			{
				this.ProgrammVersion_ = value;
			}
		}
        public string ProgrammType
		{
			get
			{
				return this.ProgrammType_;
			}
			set
			{
				this.ProgrammType_ = value;
			}
		}
        public string SupportVersion
		{
			get
			{
				return this.SupportVersion_;
			}
			set
			{
				this.SupportVersion_ = value;
			}
		}
        public BuilderTypeEnum SystemType
		{
			get
			{
				return this.bte_;
			}
			set
			{
				this.bte_ = value;
			}
		}
    }
}
