// Placeholder for the missing transition_fade effect; the content build makes it a pass-through effect.
