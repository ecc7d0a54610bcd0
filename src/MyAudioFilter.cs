/*
 * Filters a sample buffer in place with a second-order recursive low-pass or high-pass filter.
 * Coefficients for the chosen mode go into static fields shared by all callers. Output is built in
 * a separate array and then copied back over the input.
 */
using System;
using UnityEngine;

public class MyAudioFilter {

	public enum FilterMode{
		LowPass,
		HighPass
	}
	
	private static float r;
	private static float v0, v1;
	
	private static double a1, a2, a3, b1, b2, c;
	
	public static void ButterworthFilter(ref float[] data, FilterMode filter, float cutoff, float resonance, float sampleRate){
		switch(filter){
			case FilterMode.LowPass:
					// Example: with a cutoff of 11025 at a sample rate of 44100, tan(π/4) = 1, so
					// c = 1 in both modes.
					c = 1.0 / Math.Tan( Math.PI * cutoff / sampleRate);
					a1 = 1.0 / ( 1.0 + resonance * c + c * c);
					a2 = 2* a1;
					a3 = a1;
					b1 = 2.0 * ( 1.0 - c*c) * a1;
					b2 = ( 1.0 - resonance * c + c*c) * a1;
					break;
			case FilterMode.HighPass:
					c = Math.Tan( Math.PI * cutoff / sampleRate);
					a1 = 1.0 / ( 1.0 + resonance * c + c * c);
					a2 = -2* a1;
					a3 = a1;
					b1 = 2.0 * ( c*c - 1.0) * a1;
					b2 = ( 1.0 - resonance * c + c*c) * a1;
					break;
		}
		
		float[] filteredData = new float[data.Length];
		for(int i = 0; i < filteredData.Length; i++){
			filteredData[i] = 0.0f;
		}
		
		
		for (int i = 0; i < data.Length; i++) {
			// The first two outputs stay 0, because the recurrence reads two earlier inputs and
			// two earlier outputs.
			if(i<2){
				continue;
			}
			filteredData[i] = (float) (a1 * data[i] + a2 * data[i - 1] + a3 * data[i - 2] - b1 * filteredData[i - 1] - b2 * filteredData[i - 2]);
		}
		
		for(int i = 0; i < filteredData.Length; i++){
			data[i] = filteredData[i];
		}
	}
}
