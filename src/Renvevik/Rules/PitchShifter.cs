using UnityEngine;

namespace Renvevik.Rules
{
	/// <summary>
	/// All buffers and counters are static, so only one audio stream can be processed at a time.
	/// Init must run before any PitchShift call because getSin and getCos index mSin and mCos.
	/// </summary>
	public class PitchShifter {		
		
		public PitchShifter() {  }
		
		private static int MAX_FRAME_LENGTH = 16000;
		
		private static float[] gInFIFO = new float[MAX_FRAME_LENGTH];
		private static float[] gOutFIFO = new float[MAX_FRAME_LENGTH];
		private static float[] gFFTworksp = new float[2*MAX_FRAME_LENGTH];
		private static float[] gLastPhase = new float[MAX_FRAME_LENGTH/2+1];
		private static float[] gSumPhase = new float[MAX_FRAME_LENGTH/2+1];
		private static float[] gOutputAccum = new float[2*MAX_FRAME_LENGTH];
		private static float[] gAnaFreq = new float[MAX_FRAME_LENGTH];
		private static float[] gAnaMagn = new float[MAX_FRAME_LENGTH];
		private static float[] gSynFreq = new float[MAX_FRAME_LENGTH];
		private static float[] gSynMagn = new float[MAX_FRAME_LENGTH];
		private static long gRover = 0;
		private static long gInit = 0;
		private static float[] mSin;
		private static float[] mCos;
		private static float mconst;
		
		private static float[] outdata = new float[MAX_FRAME_LENGTH];
		private static int lookupTableSize = 65536;
		
		// LOOKUPTABLE
		public static void Init() {
			
			mCos = new float[lookupTableSize];
			mSin = new float[lookupTableSize];
			
			// Radians-to-index factor: 65536/(2*pi) is about 10430.4, so pi maps to index 32768.
			mconst = lookupTableSize / (2 * Mathf.PI);
			float dphase = 2 * Mathf.PI / lookupTableSize;
			
			float phase = 0;
			for( int i = 0; i < lookupTableSize; i++ ) {
				
				mSin[i] = Mathf.Sin(phase);
				mCos[i] = Mathf.Cos(phase);
				
				phase = phase + dphase;
				
			}
			
		}
		
		// return sin from lookup table
		private static float getSin(double radians) {
			
			// C# % keeps the sign of the dividend, so negative angles are shifted into [0, 2*pi).
			// The later % lookupTableSize catches a product that rounds to 65536.
			radians = radians % (2 * System.Math.PI);
			if (radians < 0) radians += 2 * System.Math.PI;
			
			return mSin[(int)(radians * mconst) % lookupTableSize];	
			
		}
		
		// return cos from lookup table
		private static float getCos(double radians) {
			
			radians = radians % (2 * System.Math.PI);
			if (radians < 0) radians += 2 * System.Math.PI;
			
			return mCos[(int)(radians * mconst) % lookupTableSize];
			
		}
		
		
		public static void PitchShift(float pitchShift, long numSampsToProcess,
		                              float sampleRate, float[] indata) {
			
			// Defaults give stepSize 64/10 = 6 (integer division), inFifoLatency 58 and freqPerBin
			// sampleRate/64.
			PitchShift(pitchShift, numSampsToProcess, 64, 10, sampleRate, indata);
			
		}
		
		//pitch performed on inData and result is placed in outData arrays.  
		public static float[] PitchShift(float pitchShift, long numSampsToProcess, long fftFrameSize, long osamp,
			float sampleRate, float[] indata) {
			
			// Output is written into the caller's array, so samples are replaced in place. Each
			// outdata[i] is written after indata[i] has been read.
			outdata = indata;
			
			double magn, phase, tmp, window, real, imag;
			double freqPerBin, expct;
			long i, j;
			long qpd;
			long inFifoLatency, stepSize, fftFrameSize2;
			
			/* set up some handy variables */
			fftFrameSize2 = fftFrameSize/2;
			stepSize = fftFrameSize/osamp;
			freqPerBin = sampleRate/(double)fftFrameSize;
			expct = 2.0*System.Math.PI*(double)stepSize/(double)fftFrameSize;
			inFifoLatency = fftFrameSize-stepSize;
			// gRover persists across calls and is set only on the first call. fftFrameSize and
			// osamp must therefore stay the same between calls. Output lags input by inFifoLatency
			// samples, and the first ones come from the zero-filled gOutFIFO.
			if (gRover == 0) gRover = inFifoLatency;
			
			/* main processing loop */
			for (i = 0; i < numSampsToProcess; i++){
				
				/* As long as we have not yet collected enough data just read in */
				gInFIFO[gRover] = indata[i];
				outdata[i] = gOutFIFO[gRover-inFifoLatency];
				gRover++;
				
				/* now we have enough data for processing */
				if (gRover >= fftFrameSize) {
					gRover = inFifoLatency;
					
					/* do windowing and re,im interleave */
					for (long k = 0; k < fftFrameSize;k++) {
						
						// Hann window 0.5 - 0.5*cos(2*pi*k/N). The same window is applied again on
						// synthesis.
						window = -.5 * getCos(2.0*System.Math.PI*(double)k/(double)fftFrameSize) + .5;;
						gFFTworksp[2*k] = (float)(gInFIFO[k] * window);
						gFFTworksp[2*k+1] = 0.0f;
						
					}
					
					/* ***************** ANALYSIS ******************* */
					/* do transform */
					ShortTimeFourierTransform(gFFTworksp, fftFrameSize, -1);
					
					/* this is the analysis step */
					for (long k = 0; k <= fftFrameSize2; k++) {
						
						/* de-interlace FFT buffer */
						real = gFFTworksp[2*k];
						imag = gFFTworksp[2*k+1];
						
						/* compute magnitude and phase */
						magn = 2.0f * System.Math.Sqrt(real*real + imag*imag);
						phase = System.Math.Atan2(imag,real);
						
						/* compute phase difference */
						tmp = phase - gLastPhase[k];
						gLastPhase[k] = (float)phase;
						
						/* subtract expected phase difference */
						tmp -= (double)k*expct;
						
						/* map delta phase into +/- Pi interval */
						qpd = (long)(tmp/System.Math.PI);
						
						// qpd is truncated toward zero, then bumped to an even number so that
						// subtracting qpd*pi keeps tmp near +/-pi. Example: 3.5*pi gives qpd 3,
						// then 4, then -0.5*pi.
						if (qpd >= 0) qpd += qpd & 1;
						else qpd -= qpd & 1;
						
						tmp -= System.Math.PI*(double)qpd;
						
						/* get deviation from bin frequency from the +/- Pi interval */
						tmp = osamp*tmp/(2.0f*System.Math.PI);
						
						/* compute the k-th partials' true frequency */
						tmp = (double)k*freqPerBin + tmp*freqPerBin;
						
						/* store magnitude and true frequency in analysis arrays */
						gAnaMagn[k] = (float)magn;
						gAnaFreq[k] = (float)tmp;
						
					}//for
					
					/* ***************** PROCESSING ******************* */
					/* this does the actual pitch shifting */
					
					for (int k2 = 0; k2 < fftFrameSize; k2++) {
						// Cleared every frame because the magnitudes accumulate with +=.
						gSynMagn[k2] = 0.0f;
						gSynFreq[k2]=0.0f;
					}
					
					for (long k3 = 0; k3 <= fftFrameSize2; k3++) {
						
						// Bin k3 moves to bin k3*pitchShift, and targets above Nyquist are
						// dropped. With pitchShift 2, bin 20 goes to 40, which is above 32, so it
						// is lost. Source bins that land on the same target add their magnitudes,
						// and the last one's frequency wins.
						j = (long)(k3*pitchShift);
						
						if (j <= fftFrameSize2) {
							gSynMagn[j] += gAnaMagn[k3];
							gSynFreq[j] = gAnaFreq[k3]*pitchShift;
						}
						
					}
					
					/* ***************** SYNTHESIS ******************* */
					/* this is the synthesis step */
					for (long k4 = 0; k4 <= fftFrameSize2; k4++) {
						
						/* get magnitude and true frequency from synthesis arrays */
						magn = gSynMagn[k4];
						tmp = gSynFreq[k4];
						
						/* subtract bin mid frequency */
						tmp -= (double)k4*freqPerBin;
						
						/* get bin deviation from freq deviation */
						tmp /= freqPerBin;
						
						/* take osamp into account */
						tmp = 2.0f*System.Math.PI*tmp/osamp;
						
						/* add the overlap phase advance back in */
						tmp += (double)k4*expct;
						
						/* accumulate delta phase to get bin phase */
						gSumPhase[k4] += (float)tmp;
						// gSumPhase is never reset, so phase continues from frame to frame and
						// from call to call.
						phase = gSumPhase[k4];
						
						/* get real and imag part and re-interleave */
						gFFTworksp[2*k4] = (float)(magn * getCos(phase));
						gFFTworksp[2*k4+1] = (float)(magn * getSin(phase));
						
					}//for
					
					/* zero negative frequencies */
					for (long k5 = fftFrameSize+2; k5 < 2*fftFrameSize; k5++){
						// Clears interleaved slots above bin fftFrameSize/2 so the inverse
						// transform uses only positive frequencies.
						gFFTworksp[k5] = 0.0f;
					}
					/* do inverse transform */
					ShortTimeFourierTransform(gFFTworksp, fftFrameSize, 1);
					
					/* do windowing and add to output accumulator */
					for(long k6 = 0; k6 < fftFrameSize; k6++) {
						
						window = -.5 * getCos(2.0*System.Math.PI*(double)k6/(double)fftFrameSize) + .5;
						gOutputAccum[k6] += (float)(2.0f * window * gFFTworksp[2*k6]/(fftFrameSize2*osamp));
						
					}
					
					// The first stepSize accumulated samples are complete and go to the output
					// FIFO.
					for (long k7 = 0; k7 < stepSize; k7++) gOutFIFO[k7] = gOutputAccum[k7];
					
					/* shift accumulator */
					for (long k8 = 0; k8 < fftFrameSize; k8++) {
						// Reads up to fftFrameSize+stepSize-1, which is why gOutputAccum holds
						// 2*MAX_FRAME_LENGTH.
						gOutputAccum[k8] = gOutputAccum[k8+stepSize];
					}
					
					/* move input FIFO */
					for (long k9 = 0; k9 < inFifoLatency; k9++) gInFIFO[k9] = gInFIFO[k9+stepSize];
					
				}//if
				
			}//for
			
			return outdata;
			
		}//PitchShift
		
		//Main Logic fft function
		public static void ShortTimeFourierTransform(float[] fftBuffer, long fftFrameSize, long sign) {
			
			// In-place radix-2 FFT on interleaved re/im data. fftFrameSize must be a power of two.
			// sign -1 is forward, 1 is inverse, and there is no 1/N scaling.
			float wr, wi, arg, temp;
			float tr, ti, ur, ui;
			long i, bitm, j, le, le2, k;
			
			
			// Bit-reversal permutation, stepping over interleaved pairs.
			for (i = 2; i < 2*fftFrameSize-2; i += 2) {
				
				for (bitm = 2, j = 0; bitm < 2*fftFrameSize; bitm <<= 1) {
					if ((i & bitm) != 0) j++;
					j <<= 1;
				}//for
				
				if (i < j) {
					temp = fftBuffer[i];
					fftBuffer[i] = fftBuffer[j];
					fftBuffer[j] = temp;
					temp = fftBuffer[i+1];
					fftBuffer[i+1] = fftBuffer[j+1];
					fftBuffer[j+1] = temp;
				}//if
				
			}//for
			
			// log2 rounded to the nearest integer, for example 64 gives 6 butterfly passes.
			long fftte = (long)((System.Math.Log((double)fftFrameSize)/System.Math.Log(2.0))+.5);
			
			for (k = 0, le = 2; k < fftte; k++) {
				
				le <<= 1;
				le2 = le>>1;
				ur = 1.0f;
				ui = 0.0f;
				// Twiddle angle pi/(le2/2). The first pass has le 4, le2 2 and angle pi.
				arg = 3.1415926535897932384626433832795f / (le2>>1);
				
				wr = getCos(arg);
				wi = sign*getSin(arg);
				for (j = 0; j < le2; j += 2) {
					
					for (i = j; i < 2*fftFrameSize; i += le) {
						
						tr = fftBuffer[i + le2] * ur - fftBuffer[i + le2 + 1] * ui;
						ti = fftBuffer[i + le2] * ui + fftBuffer[i + le2 + 1] * ur;
						
						fftBuffer[i + le2] = fftBuffer[i] - tr;
						fftBuffer[i + le2 + 1] = fftBuffer[i + 1] - ti;
						fftBuffer[i] += tr;
						fftBuffer[i + 1] += ti;
						
					}//for
					
					tr = ur*wr - ui*wi;
					ui = ur*wi + ui*wr;
					ur = tr;
					
				}//for
				
			}//for
			
		}
		
	}
}
