/*
 * Synthesizes two square-wave voices in Unity's audio filter callback from note frequencies in a
 * MusicGenerator score. Each sample frame adds the tempo to a counter, from which a static beat
 * index is derived; reaching beat 64 or 128 raises measureNum once, and beat 128 wraps back to 0.
 */
using UnityEngine;

public class PlayWave : MonoBehaviour{

	const double PI		= 3.141592653589793;//円周率
	const double PI2	= 6.283185307179586;//円周率×２
	const double PI_2	= 1.5707963267948966;//円周率÷２
	const double sampling_frequency 	= 48000.0;
	const double PI2_SR = 0.0001308996938995747;	//2π/48kHz

	public GameObject MusicGeneratorObject;
	private MusicGenerator musicGenerator;

	private int counter;
	public static int beat;

	double[] frequency	= {0,0};//周波数
	double[] gain 		= {0,0};
	double[] increment 	= {0,0};
	double[] time 		= {0,0};

	private bool beatIncrementFlag = true;

	void Awake() {
		beat = 0;
		musicGenerator = MusicGeneratorObject.GetComponent<MusicGenerator>();
		// 138240000 equals 48 × 60 × 48000, so playback begins at beat 48.
		counter = 138240000;
	}

	//１波形データの読み込みが終わると同時に呼ばれる
	void OnAudioFilterRead(float[] data, int channels)
	{
		for(int sample=0; sample<data.Length; sample+=channels)
		{
			//dataはバッファサイズつまりフレーム数分の要素を保持している
			//その要素数分の波形データを作らないといけないので、forでまわします。

			//フレーム数分ループ
			counter += musicGenerator.tempo;
			// Beats advance tempo times per minute at 48 kHz; tempo 120 adds 5,760,000 per second,
			// which is two beats.
			beat = (int)(counter / sampling_frequency / 60);
			if((beat == 64 || beat == 128) && (beatIncrementFlag)) {
				musicGenerator.measureNum += 1;
				beatIncrementFlag = false;
			}
			else if(beat != 64 && beat != 128) {
				beatIncrementFlag = true;
			}
			if(beat == 128) {
				beat = 0;
				counter = 0;
			}

			for(int i=0; i<=1; ++i)
			{//左右の音データ

				//周波数を決めてdataに値を足す

				frequency[i] = musicGenerator.freqScore[i,beat];
				if(i == 1)	frequency[i] *= musicGenerator.pitchBend;
				if(frequency[i] != 0) gain[i] = 0.05f;
				else gain[i] = 0;

				increment[i] = frequency[i] * 2.0 * PI / sampling_frequency;//周波数に応じて足しこむ値を出す
				time[i] += increment[i];
				if(time[i] > PI2) time[i] = 0;
				// A phase below π gives +gain and anything else gives −gain, which makes a square
				// wave that is added onto the existing sample.
				data[sample] += (float)(gain[i] * ((time[i]%PI2 < PI)? 1: -1));
			}
			
			//マルチ
			if(channels == 2)data[sample+1]+=data[sample];
			
		}
	}
}
