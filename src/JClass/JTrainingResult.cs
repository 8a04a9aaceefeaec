using System.Collections.Generic;

namespace JClass
{
	// 개편 후 훈련소 결과값
	public class JTrainingResult
	{
		/// <summary>
		/// key=statType, value=statResultValue
		/// </summary>
		public Dictionary<byte, short> m_dictStatVal;


		/// <summary>
		/// 훈련 결과 저장여부
		/// </summary>
		public bool m_bIsSave;


		/// <summary>
		/// The result dictionary starts empty, so readers can enumerate it before any stats arrive.
		/// </summary>
		public JTrainingResult()
		{
			m_dictStatVal = new Dictionary<byte, short>();

			m_bIsSave = false;
		}
	}
}
