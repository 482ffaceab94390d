// Stand-in for the host program that loads this plug-in: a plain replacement of its data-model types.
namespace Agilent.B1500.DataModels{

	/// <summary>A double with a qualifier</summary>
	public interface IQualifiedDouble{
		/// <summary>The value</summary>
		double Value{ get; }
	}

	/// <summary>A double qualified as full scale</summary>
	public class FullScaleQualifiedDouble: IQualifiedDouble{

		/// <summary>The value</summary>
		private readonly double value;

		/// <summary>ctor</summary>
		/// <param name="value">The value</param>
		public FullScaleQualifiedDouble(double value){
			this.value = value;
		}

		/// <summary>The value</summary>
		public double Value{ get{ return value; } }
	}

	/// <summary>Vectors of qualified doubles</summary>
	public interface IQualifiedDoubleVectorCollection{
		/// <summary>The number of vectors</summary>
		int Count{ get; }
		/// <summary>The vector at an index</summary>
		IQualifiedDouble[] this[int index]{ get; }
	}

	/// <summary>Vectors of qualified doubles</summary>
	public class QualifiedDoubleVectorCollection: IQualifiedDoubleVectorCollection{

		/// <summary>The vectors</summary>
		private readonly IQualifiedDouble[][] vectors;

		/// <summary>ctor</summary>
		/// <param name="vectors">The vectors</param>
		public QualifiedDoubleVectorCollection(IQualifiedDouble[][] vectors){
			this.vectors = vectors;
		}

		/// <summary>The number of vectors</summary>
		public int Count{ get{ return vectors.Length; } }

		/// <summary>The vector at an index</summary>
		public IQualifiedDouble[] this[int index]{ get{ return vectors[index]; } }
	}
}
