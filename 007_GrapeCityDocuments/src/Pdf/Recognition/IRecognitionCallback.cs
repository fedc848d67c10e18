/*
 * One callback per recognition stage, Stage1Finished through Stage8Finished, each handed a
 * RecognitionMap, so the intermediate results of all eight stages can be inspected.
 */
namespace GrapeCity.Documents.Pdf.Recognition
{
	internal interface IRecognitionCallback
	{
		void Stage1Finished(RecognitionMap textMap);

		void Stage2Finished(RecognitionMap textMap);

		void Stage3Finished(RecognitionMap textMap);

		void Stage4Finished(RecognitionMap textMap);

		void Stage5Finished(RecognitionMap textMap);

		void Stage6Finished(RecognitionMap textMap);

		void Stage7Finished(RecognitionMap textMap);

		void Stage8Finished(RecognitionMap textMap);
	}
}
