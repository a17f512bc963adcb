// Placeholder for the missing health effect; the content build makes it a pass-through effect.
