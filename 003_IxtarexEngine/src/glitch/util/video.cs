/*
 * Two enums list video capture output formats and encoders, each closing with a count member.
 */
using glitch.util;

namespace glitch.util
{
    // Video capture E_VIDEO_CAPTURE_OUTPUT_MODE
    public enum E_VIDEO_CAPTURE_OUTPUT_MODE
    {
        EVCOM_IMAGES,
        EVCOM_MOV,
        EVCOM_AVI,
        /// <summary>
        /// Value 3, the count of modes above.
        /// </summary>
        EVCOM_COUNT
    }

    // Video encoder E_VIDEO_CAPTURE_VIDEO_ENCODER
    public enum E_VIDEO_CAPTURE_VIDEO_ENCODER
    {
        EVCVE_H264,
        EVCVE_PHOTO_JPEG,
        EVCVE_PRORES_PROXY,
        EVCVE_PRORES,
        EVCVE_PRORES_LT,
        EVCVE_PRORES_HQ,
        /// <summary>
        /// Value 6, the encoder count.
        /// </summary>
        EVCVE_COUNT
    }
}
